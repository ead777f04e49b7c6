/*
 * A data contract for promotion texts and cards, with camelCase member names for serialization.
 */
using System.Runtime.Serialization;

namespace Promotion
{

    [DataContract]
   public class Localization
   {
      [DataMember (Name = "language")]
      public string Language { get; set; }

      [DataMember(Name = "backCaption")]
      public string BackButtonCaption { get; set; }

      [DataMember(Name = "nextCaption")]
      public string NextButtonCaption { get; set; }

      [DataMember(Name = "closeCaption")]
      public string CloseButtonCaption { get; set; }

      [DataMember(Name = "slideInterval")]
      public int SlideInterval { get; set; }

      [DataMember(Name = "cards")]
      public Card[] Cards { get; set; }

      /// <summary>
      /// Formats each card image, and each non-empty link image, with stringFormat. For example,
      /// "img/{0}" turns "a.png" into "img/a.png". Cards must not be null, but null Links are
      /// skipped. A second call applies the format again.
      /// </summary>
      public void ApplyImageSourceFormat(string stringFormat)
      {
         foreach(var card in this.Cards)
         {
            card.Image = string.Format(stringFormat, card.Image);
            if (card.Links != null)
            {
               foreach (var link in card.Links)
               {
                  if (!string.IsNullOrEmpty(link.Image))
                     link.Image = string.Format(stringFormat, link.Image);
               }
            }
         }
      }
   }
}
