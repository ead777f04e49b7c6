/*
 * Maps each of five ExtrudeAltMode values to a Russian display label describing how extruded faces
 * take their altitude; indexing with a value that has no entry throws KeyNotFoundException.
 */
using System.Collections.Generic;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
    /// <summary>
    /// Конвертация типа высоты из ExtrudeAltMode в строковое описание
    /// </summary>
    static class ExtrudeAltModeLabels
    {
        /// <summary>
        /// The setter lets code in the assembly replace the whole table; the initializer runs once,
        /// when the static class is first used.
        /// </summary>
        internal static Dictionary<ExtrudeAltMode, string> Labels { get; set; } = new Dictionary<ExtrudeAltMode, string>()
                {
                    { ExtrudeAltMode.Absolute, "Для 3d-данных (по умолчанию)"},
                    { ExtrudeAltMode.ClampToGround, "Грани прижаты к рельефу"},
                    { ExtrudeAltMode.RelativeToGround, "Грани с Z, приведённым к рельефу"},
                    { ExtrudeAltMode.RelativeToSeaFloor, "Грани с Z, приведённым к рельефу дна"},
                    { ExtrudeAltMode.ClampToSeaFloor, "Прижаты к рельефу дна"},
                };
    }
}
