/*
 * Reads the current store's company name from the EMPRESA table and turns it into an integer key
 * by summing its character codes. The key is stored in key.xml in the application folder; loading
 * it back yields null if the file is missing or cannot be read.
 */
namespace MVSellerDesk
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using Draberix.Dialog;
    using Draberix.Serialization;
    using MobiFunctions;

    [Serializable()]
    public static class KeyGenerator
    {
        /// <summary>
        /// Adds up the UTF-16 code of every character, so "ABC" gives 65 + 66 + 67 = 198; an empty
        /// name gives 0. Any exception, including one from the query, also returns 0.
        /// </summary>
        public static int GerarChave()
        {
            try
            {
                string RazaoSocial;
                int Key = 0;

                RazaoSocial = Gbl.Dados.db.SQL("SELECT RAZAOSOCIAL FROM EMPRESA WHERE CODLOJA = " + Gbl.Dados.lgn.Loja.Codigo.ToString()).ToString();

                for (int i = 0; i < RazaoSocial.Length; i++)
                {
                    char ch = RazaoSocial[i];
                    Key += ch;
                }

                return Key;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns null without a message when key.xml is absent, and null after a warning when
        /// deserialization throws.
        /// </summary>
        public static KeyVerification CarregaKey()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\key.xml"))
                {
                    return (KeyVerification)Srl.Deserialize(Application.StartupPath + "\\key.xml", typeof(KeyVerification));
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                Msg.Warning("Falha ao carregar chave.");
                return null;
            }

        }

        /// <summary>
        /// Returns whether key.xml exists once the write has been attempted, not whether
        /// serialization succeeded.
        /// </summary>
        public static bool GravarChave(object S)
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\key.xml"))
                {
                    // The old file is removed before writing, so a failed serialization leaves no
                    // key file behind.
                    File.Delete(Application.StartupPath + "\\key.xml");
                }
                try
                {
                    // Writes in binary format even though the file name ends in .xml.
                    Srl.Serialize(Application.StartupPath + "\\key.xml", typeof(KeyVerification), S, SerializeFormats.Binary);
                }
                catch (Exception exc)
                {
                    Msg.Warning("Falha ao serializar chave. Original Message : " + exc.Message);
                }
                return File.Exists(Application.StartupPath + "\\key.xml");
            }
            catch
            {
                Msg.Warning("Uma falha ocorreu ao tentar Gravar Chave!");
                return File.Exists(Application.StartupPath + "\\key.xml");
            }
        }
    }
}
