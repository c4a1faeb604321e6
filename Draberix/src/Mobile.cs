using System;

namespace Draberix.Mobile
{
    /// <summary>
    /// Serialização em XML do lado do coletor; grava o mesmo formato que Draberix.Serialization lê.
    /// </summary>
    public static class Srl
    {
        public static bool Serialize(string path, object obj, Type tipo)
        {
            return Draberix.Serialization.Srl.Serialize(path, tipo, obj, Draberix.Serialization.SerializeFormats.Xml);
        }

        public static object Deserialize(string path, Type tipo)
        {
            return Draberix.Serialization.Srl.Deserialize(path, tipo);
        }
    }

    public static class Cnv
    {
        /// <summary>
        /// Trunca o valor nas casas decimais pedidas, sem arredondar.
        /// </summary>
        public static decimal Trunc(decimal value, int decimals)
        {
            decimal fator = (decimal)Math.Pow(10, decimals);
            return Math.Truncate(value * fator) / fator;
        }
    }
}
