using System.Collections.Generic;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
    /// <summary>
    /// Конвертация типа высоты из ExtrudeAltMode в строковое описание
    /// </summary>
    static class ExtrudeAltModeLabels
    {
        internal static Dictionary<ExtrudeAltMode, string> Labels { get; set; } = new Dictionary<ExtrudeAltMode, string>()
                {
                    { ExtrudeAltMode.absolute, "Для 3d-данных (по умолчанию)"},
                    { ExtrudeAltMode.clampToGround, "Грани прижаты к рельефу"},
                    { ExtrudeAltMode.relativeToGround, "Грани с Z, приведённым к рельефу"},
                    { ExtrudeAltMode.relativeToSeaFloor, "Грани с Z, приведённым к рельефу дна"},
                    { ExtrudeAltMode.clampToSeaFloor, "Прижаты к рельефу дна"},
                };
    }
}
