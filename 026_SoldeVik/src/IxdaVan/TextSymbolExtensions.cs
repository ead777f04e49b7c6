/*
 * Converts an ArcGIS Pro CIM text symbol into an ArcObjects text symbol. It copies font, size,
 * alignment, angle, shadow, spacing, offsets, background callout and fill, and adds a halo mask
 * when the CIM symbol has one. Private extension methods map the CIM enums to esri values and fall
 * back to a default for values they do not list. Any exception during conversion is logged and
 * turns into a null result.
 */
using ESRI.ArcGIS.Display;
using System;
using System.Linq;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
namespace IxdaVan
{
internal static class TextSymbolExtensions
{
internal static ISymbol ToTextSymbol(this CIMTextSymbol textSymbol)
{
try
{
CIMColor shadowColor=textSymbol.ShadowColor;
// The font helper gets the whole CIM symbol, and right-to-left is set only for TextDirection RTL;
// any other direction means left-to-right.
TextSymbolClass symbol=new TextSymbolClass{Font=SymbolFontExtensions.ToFontDisp(textSymbol),Size=textSymbol.Height,VerticalAlignment=textSymbol.VerticalAlignment.ToEsriVerticalAlignment(),HorizontalAlignment=textSymbol.HorizontalAlignment.ToEsriHorizontalAlignment(),Angle=textSymbol.Angle,RightToLeft=textSymbol.TextDirection==TextReadingDirection.RTL};
// A missing shadow color becomes the factory's no-color value, not null.
symbol.ShadowColor=shadowColor!=null?ColorConversionExtensions.ToEsriColor(shadowColor):ColorFactory.Instance.NoColor;
symbol.ShadowXOffset=textSymbol.ShadowOffsetX;
symbol.ShadowYOffset=textSymbol.ShadowOffsetY;
symbol.Position=textSymbol.FontEffects.ToEsriTextPosition();
// SmallCaps wins over TextCase: SmallCaps true with TextCase Allcaps still gives esriTCSmallCaps.
symbol.Case=textSymbol.SmallCaps?esriTextCase.esriTCSmallCaps:textSymbol.TextCase.ToEsriTextCase();
symbol.CharacterSpacing=textSymbol.LetterSpacing;
symbol.CharacterWidth=textSymbol.LetterWidth;
symbol.WordSpacing=textSymbol.WordSpacing;
symbol.Kerning=textSymbol.Kerning;
symbol.FlipAngle=textSymbol.FlipAngle;
symbol.Background=CimCalloutConverter.ConvertCallout(textSymbol.Callout);
symbol.FillSymbol=FillSymbolExtensions.ToFillSymbol(textSymbol.Symbol);
symbol.XOffset=textSymbol.OffsetX;
symbol.YOffset=textSymbol.OffsetY;
CIMPolygonSymbol haloSymbol=textSymbol.HaloSymbol;
// The halo goes on through the IMask interface of the same symbol, with HaloSize as mask size and
// the halo polygon converted as mask fill.
if(haloSymbol!=null)
{
((IMask)symbol).MaskStyle=esriMaskStyle.esriMSHalo;
((IMask)symbol).MaskSize=textSymbol.HaloSize;
((IMask)symbol).MaskSymbol=FillSymbolExtensions.ToFillSymbol(haloSymbol);
}
// The text color comes from the first CIMFill layer of the polygon symbol; with no such layer or
// no color, Color is not assigned here.
CIMFill fill=textSymbol.Symbol.SymbolLayers.OfType<CIMFill>().FirstOrDefault();
CIMColor fillColor=fill!=null?CimSymbolHelpers.GetFillColor(fill):null;
if(fillColor!=null)
{
symbol.Color=ColorConversionExtensions.ToEsriColor(fillColor);
}
return symbol;
}
catch(Exception ex)
{
// Callers get null on any failure, including a null Symbol, and must handle that.
Logger.Error(ex,StringLookup.Decrypt("",62898));
return null;
}
}
private static esriTextVerticalAlignment ToEsriVerticalAlignment(this VerticalAlignment alignment)
{
switch(alignment){case VerticalAlignment.Top:return esriTextVerticalAlignment.esriTVATop;
case VerticalAlignment.Center:return esriTextVerticalAlignment.esriTVACenter;
case VerticalAlignment.Baseline:return esriTextVerticalAlignment.esriTVABaseline;
case VerticalAlignment.Bottom:return esriTextVerticalAlignment.esriTVABottom;
// Values other than the four listed ones fall back to top alignment.
default:return esriTextVerticalAlignment.esriTVATop;
}
}
private static esriTextHorizontalAlignment ToEsriHorizontalAlignment(this HorizontalAlignment alignment)
{
switch(alignment){case HorizontalAlignment.Left:return esriTextHorizontalAlignment.esriTHALeft;
case HorizontalAlignment.Right:return esriTextHorizontalAlignment.esriTHARight;
case HorizontalAlignment.Center:return esriTextHorizontalAlignment.esriTHACenter;
// Justify maps to full justification; unlisted values fall back to left.
case HorizontalAlignment.Justify:return esriTextHorizontalAlignment.esriTHAFull;
default:return esriTextHorizontalAlignment.esriTHALeft;
}
}
private static esriTextCase ToEsriTextCase(this TextCase textCase)
{
switch(textCase){case TextCase.Normal:return esriTextCase.esriTCNormal;
case TextCase.LowerCase:return esriTextCase.esriTCLowercase;
case TextCase.Allcaps:return esriTextCase.esriTCAllCaps;
// Only Normal, LowerCase and Allcaps are mapped; anything else becomes normal case.
default:return esriTextCase.esriTCNormal;
}
}
private static esriTextPosition ToEsriTextPosition(this FontEffects fontEffects)
{
switch(fontEffects){case FontEffects.Normal:return esriTextPosition.esriTPNormal;
case FontEffects.Superscript:return esriTextPosition.esriTPSuperscript;
case FontEffects.Subscript:return esriTextPosition.esriTPSubscript;
// Unlisted effects give normal position.
default:return esriTextPosition.esriTPNormal;
}
}
}
}
