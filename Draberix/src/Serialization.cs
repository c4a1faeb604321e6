/*
 * Writes an object to a file as XML or in binary form, and reads either form back. The reader
 * picks the format from the file's first byte rather than asking the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

namespace Draberix.Serialization
{
    public enum SerializeFormats { Xml, Binary }

    public static class Srl
    {
        public static bool Serialize(string path, Type tipo, object obj, SerializeFormats formato)
        {
            // FileMode.Create truncates an existing file, so the old content is lost even if
            // serialization then throws.
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                if (formato == SerializeFormats.Xml)
                    new XmlSerializer(tipo).Serialize(fs, obj);
                else
                    new BinaryFormatter().Serialize(fs, obj);
            }
            // Failures surface as exceptions, so a returned value is always true.
            return true;
        }

        /// <summary>
        /// Lê os dois formatos que Serialize grava; null quando o arquivo não pode ser lido como o tipo.
        /// </summary>
        public static object Deserialize(string path, Type tipo)
        {
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    // A zero first byte is taken as binary and any other byte as XML. An empty
                    // file gives -1, goes to XML, throws, and yields null.
                    int primeiro = fs.ReadByte();
                    fs.Position = 0;
                    object obj = primeiro == 0 ? new BinaryFormatter().Deserialize(fs) : new XmlSerializer(tipo).Deserialize(fs);
                    // The binary path ignores tipo, so this check turns an object of another type
                    // into null.
                    return tipo.IsInstanceOfType(obj) ? obj : null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
