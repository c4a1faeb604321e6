/*
 * Holds the application's shared state in static fields and moves data between the local database
 * and a web service. Orders come in through RecebePedidos, which downloads each listed file into
 * Pedidos, deletes it on the server and then sorts it by readability and by licence key into
 * Corrupted or Errors. VerificaErro later deletes or restores the orders with this key that were
 * parked in Errors. Catalogue data goes out through EnviaAtualizacao, which checks the connection
 * and version, has PreenchePacoteDados fill one package from database tables, writes it to
 * pacotedados.xml and uploads that file. GravaPedido turns one received order into database rows
 * for items, header and payment forms. Dados and WebService have no initializer, so code outside
 * this class must assign them before any of this runs.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Data;

using Draberix;
using Draberix.Class;
using Draberix.Dialog;
using Draberix.Serialization;
using Draberix.Solus;
using Draberix.Solus.Data;
using Draberix.Functions;
using Draberix.Notify;
using Draberix.MsOfficeReport;
using Draberix.Log_Events;

namespace MVSellerDesk
{
    /// <summary>
    /// Static, so every form shares one copy of each field below; the fields without an initializer
    /// stay null until code outside this class assigns them.
    /// </summary>
    public static class Gbl
    {
        /// <summary>
        /// Database access used by every query here: db runs SQL and reports LastSql, dbu quotes
        /// text values, and par holds the sales and general parameters read by the package and
        /// order code.
        /// </summary>
        public static _Dados Dados;
        /// <summary>
        /// Proxy for listing, downloading, deleting and uploading files and for the connection and
        /// version checks; each method here that calls it wraps the call in a catch that turns an
        /// exception into a message, a log entry or a false or zero result.
        /// </summary>
        public static WsMvSeller.Service WebService;
        public static Draberix.Notify.Notify not;
        /// <summary>
        /// Set by RecebePedidos to each order it deserializes, so after a run it holds the last
        /// order read, or null if that file could not be read.
        /// </summary>
        public static MobiFunctions.Pedido Ped;
        /// <summary>
        /// Created anew by EnviaAtualizacao when progress is requested; the package fillers update
        /// it only when their exibiProgress flag is true.
        /// </summary>
        public static Draberix.MsOfficeReport.ProgressReport Progress;
        /// <summary>
        /// Shared event log for the catches that record an exception or the last SQL statement.
        /// </summary>
        public static Draberix.Log_Events.LogEvents log = new Draberix.Log_Events.LogEvents();
        /// <summary>
        /// Owns the outgoing PacoteDados, which PreenchePacoteDados replaces with a new instance on
        /// each call.
        /// </summary>
        public static MobiFunctions.Dados Dat = new MobiFunctions.Dados();
        /// <summary>
        /// Replaced by CarregaConfig when config.xml loads and written back by SalvaConfig; its
        /// SenhaPalm value is copied into the outgoing package.
        /// </summary>
        public static Config Conf = new Config();
        public static _User User = new _User();
        /// <summary>
        /// Its Key is stamped on the outgoing package and compared with the Key of every received
        /// order to decide which folder the order ends up in.
        /// </summary>
        public static MobiFunctions.KeyVerification KV = new MobiFunctions.KeyVerification();
        /// <summary>
        /// Starts at DateTime.MinValue, which is what new DateTime() produces.
        /// </summary>
        public static DateTime dtOldProc = new DateTime();
        /// <summary>
        /// Supplies the server folder for orders (PathPedidos), the upload folder (PathAtualizacao)
        /// and the remote name of the package (NomePacoteAtualizacao).
        /// </summary>
        public static MobiFunctions.CfgWebService PathWs = new MobiFunctions.CfgWebService();

        /// <summary>
        /// Logs the last SQL statement the database object ran; if reading it throws, for example
        /// while Dados is still null, that exception is logged under a database-unreachable message
        /// instead.
        /// </summary>
        public static void logDb()
        {
            try
            {
                log.Save("Erro no SQL: " + Dados.db.LastSql);
            }
            catch (Exception ex)
            {
                log.Save("Banco não acessível", ex);
            }
        }

        #region TELAS
        /// <summary>
        /// Roda um form com o tipo Select
        /// </summary>
        /// <param name="E"></param>
        /// <returns></returns>
        public static int Run(Draberix.Models.mdlBaseEdit E)
        {
            // Opens the form in Select mode with 0 as its central object and returns the confirmed
            // record's ID, or 0.
            return Run(0, Draberix.Models.enmStatusForm.Select, E);
        }
        /// <summary>
        /// Sets the form's central object and status before Confirmed() opens it, so both must be
        /// in place first. The form's ID is returned as an int only when Confirmed() is true; a
        /// cancelled form and any exception both yield 0, so callers cannot tell them apart.
        /// </summary>
        private static int Run(int aCod, Draberix.Models.enmStatusForm aTipo, Draberix.Models.mdlBaseEdit E)
        {
            try
            {
                int iRetorno = 0;
                // ID is both input and output: the code set here is what the form works on, and
                // its value after confirmation is what Run returns.
                E.ID.CentralObject = aCod;                                       
                E.StatusForm = aTipo;
                if (E.Confirmed()) iRetorno = E.ID.ToInt();                 
                return iRetorno;//retornando o id                        
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Troca o tipo do formulário para Show para mostrar os dados completos, mostrando uma mensagem para o user informando do erro.
        /// </summary>
        /// <param name="iCode">Id da empresa passado por ref</param>
        /// <param name="xMsg_erro">Mensagemm informando o erro ao usuário</param>
        public static void TelaDados(ref int Code, string xMsg_erro, Draberix.Models.mdlBaseEdit E)
        {
            // A code of 0 only shows the warning. Any other code reopens the form in Show mode and
            // Code is overwritten with Run's result, which becomes 0 when the form is not
            // confirmed or throws.
            if (Code != 0)
            {
                Code = Gbl.Run(Code, Draberix.Models.enmStatusForm.Show, E);
            }
            else
            {
                Draberix.Dialog.Msg.Warning(xMsg_erro);
            }
        }
        #endregion TELAS

        /// <summary>
        /// Creates Pedidos and Errors under the startup folder when they are missing, because
        /// RecebePedidos and VerificaErro read and write there; Corrupted is created only when a
        /// bad order first needs it.
        /// </summary>
        public static void VerificaDiretorios()
        {
            if (!Directory.Exists(Application.StartupPath + "\\Pedidos\\"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\Pedidos\\");
            }
            if (!Directory.Exists(Application.StartupPath + "\\Errors\\"))
            {
                Directory.CreateDirectory(Application.StartupPath + "\\Errors\\");
            }
        }

        /// <summary>
        /// Pulls every order file listed in the server's order folder. Each file is written locally
        /// and removed from the server only after the local copy exists, and only then parsed. A
        /// false result from the server delete parks the bytes in Errors so that VerificaErro can
        /// settle them later.
        /// </summary>
        public static void RecebePedidos()
        {
            try
            {
                if (!Directory.Exists(Application.StartupPath + "\\Pedidos\\"))
                {
                    Directory.CreateDirectory(Application.StartupPath + "\\Pedidos\\");
                }

                // A failed listing leaves arquivos null, so the loop is skipped quietly instead of
                // raising the connection error shown by the outer catch.
                String[] arquivos = null; 
                try
                {
                    arquivos = WebService.getListFiles(PathWs.PathPedidos, true);
                }catch{}

                if (arquivos != null)
                {
                    if (arquivos.Length > 0)
                    {
                        for (int i = 0; i < arquivos.Length; i++)
                        {
                            // The one-second pause runs before every file, the first included, so
                            // 10 listed files take at least 10 seconds; DoEvents keeps the window
                            // repainting during the wait.
                            Thread.Sleep(1000);
                            Application.DoEvents();
                            // Each listing entry is name/length; for example "ped1.xml/2048" gives
                            // arquivo "ped1.xml" and 2048 expected bytes. An entry without exactly
                            // one slash leaves arquivo empty, and NomeArquivoValido rejects it.
                            string[] arquivoLengBytes = arquivos[i].Split('/');
                            string arquivo = "";
                            int lenBytesArquivo = 0;
                            if (arquivoLengBytes.Length == 2)
                            {
                                arquivo = arquivoLengBytes[0];
                                lenBytesArquivo = arquivoLengBytes[1].ToInt();
                            }
                            // The name comes from the server and is joined to local folder paths
                            // below, so it must be a bare file name before anything is written.
                            if (!NomeArquivoValido(arquivo))
                            {
                                Msg.Error("Nome de arquivo inválido: " + arquivo);
                                continue;
                            }
                            // 0 é o nome do arquivo 1 é o tamanho
                            byte[] bytesArquivo;

                            try
                            {
                                bytesArquivo = WebService.ReceiveFile(PathWs.PathPedidos, arquivo);
                            }catch{ bytesArquivo = null; }

                            // A failed download, or a null or short response, writes nothing and
                            // leaves the order on the server, so the next round downloads it again.
                            // The expected length is the number after the slash in the listing.
                            if (bytesArquivo != null && bytesArquivo.Length == lenBytesArquivo)
                            {
                                // Overwrites any file of the same name already in Pedidos.
                                File.WriteAllBytes(
                                    Application.StartupPath + "\\Pedidos\\" + arquivo, bytesArquivo
                                );
                                    
                                if (File.Exists(Application.StartupPath + "\\Pedidos\\" + arquivo))
                                {
                                    // The server copy is deleted before parsing, so an unreadable
                                    // order also leaves the server once it is saved locally; a
                                    // false result takes the else branch further down.
                                    if (WebService.DeleteFile(PathWs.PathPedidos, arquivo))
                                    {
                                        Ped = (MobiFunctions.Pedido)Srl.Deserialize(
                                            Application.StartupPath + "\\Pedidos\\" + arquivo,
                                            typeof (MobiFunctions.Pedido)
                                            );

                                        // A null result means the file could not be read as an
                                        // order, and the else branch below moves it to Corrupted.
                                        if (Ped != null)
                                        {
                                            // An order carrying another licence key is parked in
                                            // Errors, and a matching key leaves it in Pedidos. The
                                            // folder is created when missing (a new install), and any
                                            // file of the same name in Errors is deleted first
                                            // because File.Move throws when the target exists.
                                            if (Ped.Key != KV.Key)
                                            {
                                                if (!Directory.Exists(Application.StartupPath + "\\Errors\\"))
                                                {
                                                    Directory.CreateDirectory(Application.StartupPath + "\\Errors\\");
                                                }

                                                if (File.Exists(Application.StartupPath + "\\Errors\\" + arquivo))
                                                {
                                                    File.Delete(Application.StartupPath + "\\Errors\\" + arquivo);
                                                }

                                                File.Move(Application.StartupPath + "\\Pedidos\\" + arquivo,
                                                    Application.StartupPath + "\\Errors\\" + arquivo);
                                            }
                                        }//if (Ped != null)
                                        else
                                        {
                                            // Corrupted is created here on first use.
                                            if (!Directory.Exists(Application.StartupPath + "\\Corrupted\\"))
                                            {
                                                Directory.CreateDirectory(Application.StartupPath + "\\Corrupted\\");
                                            }

                                            File.Move(Application.StartupPath + "\\Pedidos\\" + arquivo,
                                                    Application.StartupPath + "\\Corrupted\\" + arquivo);
                                        }
                                    }//if (WebService.DeleteFile(PathWs.PathPedidos, arquivo))
                                    else
                                    {
                                        // The bytes still in memory are written into Errors and
                                        // the copy in Pedidos is deleted, so the order waits in
                                        // Errors. VerificaErro later deletes it if the server
                                        // still lists it, or moves it into Pedidos if not.
                                        Msg.Error("Falha no Recebimento do Arquivo " + arquivo);

                                        if (!Directory.Exists(Application.StartupPath + "\\Errors\\"))
                                        {
                                            Directory.CreateDirectory(Application.StartupPath + "\\Errors\\");
                                        }

                                        File.WriteAllBytes(Application.StartupPath + "\\Errors\\" + arquivo, bytesArquivo);
                                        File.Delete(Application.StartupPath + "\\Pedidos\\" + arquivo);
                                    }

                                }//if (File.Exists(Application.StartupPath + "\\Pedidos\\" + arquivo))
                            }
                            else
                            {
                                // For example, 2048 listed and 2000 received only shows this
                                // message and writes nothing; a null response reports 0 bytes
                                // received.
                                Msg.Error("Arquivo pode estar corrompido: " + arquivo
                                    + ", bytes recebidos: " + (bytesArquivo != null ? bytesArquivo.Length : 0)
                                    + ", deveriam ser: " + lenBytesArquivo);
                            }
                                
                        }//for (int i = 0; i < arquivos.Length; i++)
                    }//if (arquivos.Length > 0)
                }//arquivos != null
            }//try
            catch (Exception e)
            {
                // Any other exception ends the whole loop here, so the files after it wait for the
                // next call.
                Msg.Error("Falha de conexão com o WebService. " + e.Message);
            }

        }//metodo

        /// <summary>
        /// Accepts only a plain file name. It rejects null or empty, any invalid file-name character
        /// (on Windows this includes both slashes), "." and "..", and any value that
        /// Path.GetFileName would shorten.
        /// </summary>
        private static bool NomeArquivoValido(string nome)
        {
            // For "a.xml" all three checks pass. On Windows, "..\x" fails the character check
            // because of the backslash, while ".." alone passes that check, since dots are valid
            // file-name characters, and is stopped by the next line.
            if (string.IsNullOrEmpty(nome) || nome.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return false;
            if (nome == "." || nome == "..") return false;
            return nome == Path.GetFileName(nome);
        }


        /// <summary>
        /// Verifica se houve alterações no banco de dados a partir de uma determinada data 
        /// e hora p/ validar se alguma tarefa automática deverá ser executada
        /// </summary>
        /// <param name="Apartir">Data e hora em que se deve verificar se houveram alterações</param>
        /// <returns>True ou False indicando sim | não</returns>
        public static bool HouveAlteracoes(DateTime Apartir)
        {
            try
            {
                // One expression joining dtalter and hralter is used in all five branches, so each
                // table needs both columns; the cutoff is formatted by the database layer and
                // quoted the same way in each branch.
                string dtAlterConcatenado = Dados.db.getDateTimeConcatenado("dtalter", "hralter");
                // UNION ALL returns one count row per table, in the order clients, products,
                // sellers, payment forms and payment conditions, so each table keeps its own row
                // even when two counts are equal.
                DataSet oDataAlt = Dados.db.AsDataset(
                    " select count(codcli) as qtde " +
                    " from cdclientes " +
                    " where " + dtAlterConcatenado + " > " + Dados.dbu.QuotedStr(Dados.db.getDbDateValue(Draberix.Database.enmTypeDateField.DtHour, Apartir)) +
                    " union all" +
                    " select count(codprod) as qtde " +
                    " from cdprodutos " +
                    " where " + dtAlterConcatenado + "  > " + Dados.dbu.QuotedStr(Dados.db.getDbDateValue(Draberix.Database.enmTypeDateField.DtHour, Apartir)) +
                    " union all" +
                    " select count(codvendedor) as qtde " +
                    " from cdvendedores " +
                    " where " + dtAlterConcatenado + "  > " + Dados.dbu.QuotedStr(Dados.db.getDbDateValue(Draberix.Database.enmTypeDateField.DtHour, Apartir)) +
                    " union all" +
                    " select count(codforma) as qtde " +
                    "  from cdformapgto " +
                    " where " + dtAlterConcatenado + "  > " + Dados.dbu.QuotedStr(Dados.db.getDbDateValue(Draberix.Database.enmTypeDateField.DtHour, Apartir)) +
                    " union all" +
                    " select count(codcond) as qtde " +
                    "  from cdcondpgto " +
                    " where " + dtAlterConcatenado + "  > " + Dados.dbu.QuotedStr(Dados.db.getDbDateValue(Draberix.Database.enmTypeDateField.DtHour, Apartir))
                );

                if (oDataAlt.Tables.Count > 0)
                {
                    // Returns true at the first positive row; for example, counts 0, 3, 0, 0, 0
                    // return true at the second row. All zeros, an empty table or no table give
                    // false.
                    for (int aux = 0; aux < oDataAlt.Tables[0].Rows.Count; aux++)
                    {
                        if (ConvertValue.ToInt("qtde", aux, oDataAlt) > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // A query failure reads as no changes, so an automatic task that depends on this
                // check is skipped rather than run.
                log.Save("Erro na função que verifica se houve alterações de dados no banco", ex);
                return false;
            }
        }//metodo


        /// <summary>
        /// Answers whether a barcode has an open promotion item whose header status is AB and whose
        /// date window contains the server's current time.
        /// </summary>
        public static bool produtoEmPromocao(string codBarra)
        {
            #region QUERY
            string sql = " SELECT P.STATUS, PI.CODBARRA, PI.STATUS, PI.DATADE, PI.DATAATE "
                       + " FROM CDPROMOCAO P "
                       + " INNER JOIN CDPROMOCAOITEM PI ON P.CODPROMO = PI.CODPROMO "
                       + " WHERE PI.CODBARRA = " + Dados.dbu.QuotedStr(codBarra)
                       + " AND PI.STATUS = 'AB'";
            #endregion QUERY
            
            // An empty barcode returns false without running the query.
            if (codBarra != "")
            {
                // Only items with status AB are selected, so a closed item never reaches the date
                // test.
                DataSet ds = Dados.db.AsDataset(sql);

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // The server clock decides, not the local one. The start is inclusive and the
                    // end exclusive: a server time equal to DATADE counts and one equal to DATAATE
                    // does not. STATUS and the dates are read through the ConvertValue overloads
                    // without a row index, so with several matching items the result depends on
                    // the row those overloads read.
                    DateTime dataServidor = Dados.db.DateTimeServer();
                    bool PromocaoAB = ConvertValue.ToString("STATUS", ds) == "AB";
                    return PromocaoAB 
                                   && dataServidor >= ConvertValue.ToDateTime("DATADE", ds)
                                   && dataServidor < ConvertValue.ToDateTime("DATAATE", ds);
                }
                else return false;
            }
                else return false;
        }

        /// <summary>
        /// Starts from a new package each time, so nothing from the previous upload is carried
        /// over. The fill order follows the progress bases 0, 25, 50 and 75. A filler that fails
        /// ends it with false before anything is serialized.
        /// </summary>
        public static bool PreenchePacoteDados(bool exibiProgress)
        {
            Dat.PacoteDados = new MobiFunctions.PacoteDados();

            if (!preencheDadosConfig()) return false;
            if (!preencheCadClientes(exibiProgress)) return false;
            if (!preencheCadProdutos(exibiProgress)) return false;
            if (!preencheCadVendedores(exibiProgress)) return false;
            if (!preencheCliVendedores(exibiProgress)) return false;
            if (!preencheCadFormaPagamento(exibiProgress)) return false;
            if (!preencheCadTabPreco(exibiProgress)) return false;

            // The result is whatever Serialize reports. EnviaAtualizacao reads this same file to
            // upload it, so the two paths must match.
            return Srl.Serialize(Application.StartupPath + "\\pacotedados.xml", typeof(MobiFunctions.PacoteDados), Dat.PacoteDados, SerializeFormats.Xml);
        }

        /// <summary>
        /// Copies the trade name, licence key, the SenhaPalm setting and the sales limits and flags
        /// into the package. A failure to open the sales parameters is only logged, so the flags
        /// then read from Dados.par.Vendas hold whatever that object already had; any other
        /// exception returns false and stops the whole package.
        /// </summary>
        private static bool preencheDadosConfig()
        {   
            try
            {
                string sql = " SELECT FANTASIA FROM EMPRESA "; //nome da empresa
                // Takes the scalar result of the query as the trade name.
                Dat.PacoteDados.NomeFantasia = Dados.db.SQL(sql).ToString();
                Dat.PacoteDados.Key = KV.Key;
                Dat.PacoteDados.SenhaPalm = Conf.SenhaPalm;

                try
                {
                    Dados.par.Vendas.Open();
                }
                catch (Exception ex)
                {
                    log.Save("Falha ao consultar as configurações no banco de dados!", ex);
                }

                Dat.PacoteDados.Desc_Max_Permitido = Dados.par.Geral.DescontoMaximoPermitido;
                Dat.PacoteDados.Acres_Max_Permitido = Dados.par.Geral.AcrescimoMaximoPermitido;
                Dat.PacoteDados.TruncarValores = Dados.par.Vendas.Truncar_Vlr_Prod;
                Dat.PacoteDados.UsaTabPreco = Dados.par.Vendas.UsaTabPrecos;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds every active client flagged USAPDA = 'S', in CODCLI order, with its identity and
        /// phone fields. A query with no rows is not a failure: it returns true and the client list
        /// stays empty.
        /// </summary>
        private static bool preencheCadClientes(bool exibiProgress)
        {
            try
            {
                string sql = " SELECT CODCLI, RAZAOSOCIAL, CPF, CNPJ, IE, FANTASIA, FONE "
                           + " FROM CDCLIENTES WHERE INATIVO='N'"
                           + "AND USAPDA = 'S' " 
                           + " ORDER BY CODCLI";
                DataSet dsClientes = Dados.db.AsDataset(sql);

                if (dsClientes.Tables.Count > 0 && dsClientes.Tables[0].Rows.Count > 0)
                {
                    // The stage header resets both bars to 0 before the first row.
                    if (exibiProgress) Progress.UpdateProgress("Iniciando envio manual...", 100, 0, "Aguarde... Esta operação pode levar alguns segundos.", 100, 0);
                    for (int i = 0; i < dsClientes.Tables[0].Rows.Count; i++)
                    {
                        if (exibiProgress)
                        {
                            // Integer division over the rows still left: with 4 rows the stage
                            // shows 25, 33, 50 and 100 for i = 0 to 3. The total adds a quarter of
                            // that value to base 0, for example 25 / 4 = 6.25 before ToInt.
                            decimal porcTotalEtapa = (100 / (dsClientes.Tables[0].Rows.Count - i));
                            decimal porcTotal = 0 + porcTotalEtapa / 4;
                            Progress.UpdateProgress("Progresso Total: " + porcTotal.ToInt().ToString() + "%",
                                                    100, porcTotal.ToInt(),
                                                    "Gerando Pacote de Clientes: " + porcTotalEtapa.ToInt().ToString() + "%",
                                                    100, porcTotalEtapa.ToInt());

                        }
                        // DoEvents and a 1 ms sleep run on each row because the whole fill runs on
                        // the calling thread; without them the window would not repaint until the
                        // package is done.
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);

                        MobiFunctions.Cliente cInfo = new MobiFunctions.Cliente();
                        cInfo.Cod = ConvertValue.ToInt("CODCLI", i, dsClientes);
                        cInfo.RazSocial = ConvertValue.ToString("RAZAOSOCIAL", i, dsClientes);
                        cInfo.CNPJ = ConvertValue.ToString("CNPJ", i, dsClientes);
                        cInfo.CPF = ConvertValue.ToString("CPF", i, dsClientes);
                        cInfo.Fantasia = ConvertValue.ToString("FANTASIA", i, dsClientes);
                        cInfo.IE = ConvertValue.ToString("IE", i, dsClientes);
                        cInfo.Fone = ConvertValue.ToString("FONE", i, dsClientes);
                        Dat.PacoteDados.Clientes.Add(cInfo);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Lists the distinct barcodes of active products flagged USAPDA with a nonzero sale price
        /// whose unit has a row in CDUNIDADES, then loads each full product through FindProd, one
        /// lookup per barcode.
        /// </summary>
        private static bool preencheCadProdutos(bool exibiProgress)
        {
            try
            {
                string sql = " SELECT DISTINCT P.CODBARRA "
                           + " FROM CDPRODUTOS P INNER JOIN CDUNIDADES U ON P.UNIDADE = U.UNIDADE "
                           + " WHERE P.INATIVO = 'N' AND P.USAPDA = 'S' AND P.PRECOVEND <> 0 "
                           + " ORDER BY CODBARRA ";

                DataSet dsProdutos = Dados.db.AsDataset(sql);

                if (dsProdutos.Tables.Count > 0 && dsProdutos.Tables[0].Rows.Count > 0)
                {
                    if (exibiProgress) Progress.UpdateProgress("Progresso Total: 25%", 100, 0, "Gerando Pacote de Produtos: 0%", 100, 0);
                    for (int i = 0; i < dsProdutos.Tables[0].Rows.Count; i++)
                    {
                        Prod oProduto = new Prod();
                        // A new FindProd is created on each row; the code, description, stock,
                        // price, flags, promotion end and maker code are then copied from the
                        // product it fills.
                        FindProd findProd = new FindProd(Dados.db, Dados.dbu);
                        findProd.BuscaProduto(ref oProduto, ConvertValue.ToString("CODBARRA", i, dsProdutos));

                        if (exibiProgress)
                        {
                            decimal porcTotalEtapa = (100 / (dsProdutos.Tables[0].Rows.Count - i));
                            // The total is base 25 plus a quarter of the stage value, while the
                            // detail bar gets i / 100 in integer math, so i = 250 gives 2.
                            decimal porcTotal = 25 + porcTotalEtapa / 4;
                            Progress.UpdateProgress("Progresso Total: " + porcTotal.ToInt().ToString() + "%",
                                                    100, porcTotal.ToInt(),
                                                    "Gerando Pacote de Produtos: " + porcTotalEtapa.ToInt().ToString() + "%",
                                                    100, (i / 100).ToInt());
                        }
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);

                        MobiFunctions.Produto produto = new MobiFunctions.Produto();
                        produto.CodBarra = oProduto.CodBarra;
                        produto.Descricao = oProduto.Descricao;
                        produto.EstoAtu = oProduto.Estoque;
                        produto.PrecoVend = oProduto.VlrVenda;
                        produto.PermiteFracionamento = oProduto.Flags.PermiteFracionar;
                        produto.Promocao = oProduto.Flags.EmPromocao;
                        produto.DataPromocaoAte = oProduto.PromoDataAte;
                        produto.CodFabricante = oProduto.CodFabric.ToString();
                        // Alternative barcodes are attached before the product enters the package.
                        // That call's bool result is not checked, so its failure does not drop the
                        // product.
                        preencheCodAlternativo(produto);
                        Dat.PacoteDados.Produtos.Add(produto);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds active sellers in CODVENDEDOR order, with the name taken from the linked
        /// collaborator row and the SENHA column. Progress totals use base 50.
        /// </summary>
        private static bool preencheCadVendedores(bool exibiProgress)
        {
            try
            {
                // The inner join leaves out any seller that has no matching CDCOLABORADORES row.
                string sql = " SELECT V.CODVENDEDOR, C.NOME, V.SENHA "
                           + " FROM CDVENDEDORES V INNER JOIN CDCOLABORADORES C "
                           + " ON C.IDCDCOLABORADORES = V.IDCDCOLABORADORES "
                           + " WHERE V.INATIVO='N' ORDER BY CODVENDEDOR ";
                DataSet dsVendedores = Dados.db.AsDataset(sql);

                if (dsVendedores.Tables.Count > 0 && dsVendedores.Tables[0].Rows.Count > 0)
                {
                    if (exibiProgress) Progress.UpdateProgress("Progresso Total: 50%", 100, 0, "Gerando Pacote de Vendedores: 0%", 100, 0);
                    for (int i = 0; i < dsVendedores.Tables[0].Rows.Count; i++)
                    {
                        if (exibiProgress)
                        {
                            decimal porcTotalEtapa = (100 / (dsVendedores.Tables[0].Rows.Count - i));
                            decimal porcTotal = 50 + porcTotalEtapa / 4;
                            Progress.UpdateProgress("Progresso Total: " + porcTotal.ToInt().ToString() + "%",
                                                    100, porcTotal.ToInt(),
                                                    "Gerando Pacote de Vendedores: " + porcTotalEtapa.ToInt().ToString() + "%",
                                                    100, porcTotalEtapa.ToInt());

                        }
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);

                        MobiFunctions.Vendedor vendedor = new MobiFunctions.Vendedor();
                        vendedor.Cod = ConvertValue.ToInt("CODVENDEDOR", i, dsVendedores);
                        vendedor.Nome = ConvertValue.ToString("NOME", i, dsVendedores);
                        vendedor.Senha = ConvertValue.ToString("SENHA", i, dsVendedores);

                        Dat.PacoteDados.Vendedores.Add(vendedor);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies every client-to-seller link from CDCLIENTEVENDEDOR with no filter. CODCLIVEND,
        /// CODCLI and CODVENDEDOR are read by name from the SELECT * result, so those columns must
        /// exist.
        /// </summary>
        private static bool preencheCliVendedores(bool exibiProgress)
        {
            try
            {
                string sql = " SELECT * FROM CDCLIENTEVENDEDOR ";
                DataSet dsCliVendedores = Dados.db.AsDataset(sql);

                if (dsCliVendedores.Tables.Count > 0 && dsCliVendedores.Tables[0].Rows.Count > 0)
                {
                    if (exibiProgress) Progress.UpdateProgress("Progresso total: 60%", 100, 0, "Gerando pacotes de clientes por vendedor: 0%", 100, 0);
                    for (int i = 0; i < dsCliVendedores.Tables[0].Rows.Count; i++)
                    {
                        if (exibiProgress)
                        {
                            decimal porcTotalEtapa = (100 / (dsCliVendedores.Tables[0].Rows.Count - i));
                            // Per-row totals use base 50, as the sellers stage does; the first of
                            // 4 rows shows 50 + 25 / 4 = 56.25.
                            decimal porcTotal = 50 + porcTotalEtapa / 4;
                            Progress.UpdateProgress("Progresso Total: " + porcTotal.ToInt().ToString() + "%",
                                                    100, porcTotal.ToInt(),
                                                    "Gerando pacotes de clientes por vendedor: " + porcTotalEtapa.ToInt().ToString() + "%",
                                                    100, porcTotalEtapa.ToInt());
                        }

                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                        MobiFunctions.CliVendedor Cvend = new MobiFunctions.CliVendedor();
                        Cvend.CodCliVend = ConvertValue.ToInt("CODCLIVEND", i, dsCliVendedores);
                        Cvend.CodCli = ConvertValue.ToInt("CODCLI", i, dsCliVendedores);
                        Cvend.CodVend = ConvertValue.ToInt("CODVENDEDOR", i, dsCliVendedores);
                        Dat.PacoteDados.ClienteVendedor.Add(Cvend);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds each active payment form in CODFORMA order, and for each form its active conditions
        /// through preencheCondPagamento, which runs one more query per form. The result of that
        /// call is not checked.
        /// </summary>
        private static bool preencheCadFormaPagamento(bool exibiProgress)
        {
            try
            {
                string sql = " SELECT CODFORMA, DESCRICAO FROM CDFORMAPGTO "
                           + " WHERE INATIVO = 'N' ORDER BY CODFORMA";
                DataSet Forma = Dados.db.AsDataset(sql);

                if (Forma.Tables.Count > 0 && Forma.Tables[0].Rows.Count > 0)
                {
                    if (exibiProgress) Progress.UpdateProgress("Progresso Total: 75%", 100, 0, "Gerando Pacote de Formas de Pagamento: 0%", 100, 0);
                    for (int i = 0; i < Forma.Tables[0].Rows.Count; i++)
                    {
                        if (exibiProgress)
                        {
                            decimal porcTotalEtapa = (100 / (Forma.Tables[0].Rows.Count - i));
                            decimal porcTotal = 75 + porcTotalEtapa / 4;
                            Progress.UpdateProgress("Progresso Total: " + porcTotal.ToInt().ToString() + "%",
                                                    100, porcTotal.ToInt(),
                                                    "Gerando Pacote de Formas de Pagamento: " + porcTotalEtapa.ToInt().ToString() + "%",
                                                    100, porcTotalEtapa.ToInt());

                        }
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                        MobiFunctions.FormaPgto formaPgto = new MobiFunctions.FormaPgto();
                        formaPgto.Cod = ConvertValue.ToInt("CODFORMA", i, Forma);
                        formaPgto.Descricao = ConvertValue.ToString("DESCRICAO", i, Forma);
                        preencheCondPagamento(formaPgto);
                        Dat.PacoteDados.FormasPgto.Add(formaPgto);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds active price tables with their condition index, and passes their discount and
        /// increase percentages to AddPercDesconto and AddPercAcrescimo. Only the table count is
        /// tested, so zero rows simply skip the loop. Rows get no progress update after the 75%
        /// header.
        /// </summary>
        private static bool preencheCadTabPreco(bool exibiProgress)
        {
            try
            {
                string sql = " SELECT CODTABPRECO, DESCRICAO, INDICE_CONDICAO, PERCDESC, PERCACRES "
                           + " FROM CDTABPRECOS "
                           + " WHERE INATIVO = 'N' ORDER BY CODTABPRECO";
                DataSet TabPreco = Dados.db.AsDataset(sql);

                if (TabPreco.Tables.Count > 0)
                {
                    if (exibiProgress) Progress.UpdateProgress("Progresso Total: 75%", 100, 0, "Gerando Pacote de Tabelas de Preço: 0%", 100, 0);
                    for (int i = 0; i < TabPreco.Tables[0].Rows.Count; i++)
                    {
                        MobiFunctions.TabPreco tabPreco = new MobiFunctions.TabPreco();
                        tabPreco.Codigo = ConvertValue.ToInt("CODTABPRECO", i, TabPreco);
                        tabPreco.idxCondicao = ConvertValue.ToInt("INDICE_CONDICAO", i, TabPreco);
                        tabPreco.Descricao = ConvertValue.ToString("DESCRICAO", i, TabPreco);
                        tabPreco.AddPercAcrescimo(ConvertValue.ToDecimal("PERCACRES", i, TabPreco));
                        tabPreco.AddPercDesconto(ConvertValue.ToDecimal("PERCDESC", i, TabPreco));
                        Dat.PacoteDados.TabelasPreco.Add(tabPreco);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Lists the active conditions linked to the form through CDCONDFORMA and appends them to
        /// its Condicoes. The form code is an int, so it enters the SQL as plain digits without
        /// quoting.
        /// </summary>
        private static bool preencheCondPagamento(MobiFunctions.FormaPgto formaPagamento)
        {
            try
            {
                string sql = " SELECT C.CODCOND, C.DESCRICAO, C.INDICE_CONDICAO "
                           + " FROM CDCONDPGTO C "
                           + " INNER JOIN CDCONDFORMA F ON C.CODCOND = F.CODCOND "
                           + " WHERE F.CODFORMA = " + formaPagamento.Cod.ToString() 
                           + " AND C.INATIVO = 'N' ";

                DataSet cPagamento = Dados.db.AsDataset(sql);

                if (cPagamento.Tables.Count > 0 && cPagamento.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < cPagamento.Tables[0].Rows.Count; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                        MobiFunctions.CondFormaPgto condFormaPgto = new MobiFunctions.CondFormaPgto();
                        condFormaPgto.Cod = ConvertValue.ToInt("CODCOND", i, cPagamento);
                        condFormaPgto.idxCondicao = ConvertValue.ToInt("INDICE_CONDICAO", i, cPagamento);
                        condFormaPgto.Descricao = ConvertValue.ToString("DESCRICAO", i, cPagamento);
                        formaPagamento.Condicoes.Add(condFormaPgto);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends every CDALTERNATIVO row for the product's barcode as an alternative code
        /// carrying its id and BARRA value; when none are found the list stays as it was.
        /// </summary>
        private static bool preencheCodAlternativo(MobiFunctions.Produto produto)
        {
            try
            {
                string sql = " SELECT CODALTERNATIVO, CODBARRA, BARRA "
                           + " FROM CDALTERNATIVO "
                           + " WHERE CODBARRA = " + Dados.dbu.QuotedStr(produto.CodBarra);
                DataSet CodAlt = Dados.db.AsDataset(sql);

                if (CodAlt.Tables.Count > 0 && CodAlt.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < CodAlt.Tables[0].Rows.Count; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(1);
                        MobiFunctions.CodAlternativo codAlternativo = new MobiFunctions.CodAlternativo();
                        codAlternativo.CodAlter = ConvertValue.ToInt("CODALTERNATIVO", i, CodAlt);
                        codAlternativo.Barra = ConvertValue.ToString("BARRA", i, CodAlt);
                        produto.CodAlternativos.Add(codAlternativo);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uploads the catalogue package in a fixed order: connection test, version check, optional
        /// progress window, fill and serialize, then file read and SendFile with the byte count. A
        /// failed connection or version check returns quietly here, because those methods show
        /// their own messages.
        /// </summary>
        public static void EnviaAtualizacao(bool notifica, bool exibiProgress)
        {
            try
            {
                if (VerificarConexaoWebService())
                {
                    if (VerificarVrsWebService())
                    {
                        if (exibiProgress)
                        {
                            Progress = new ProgressReport("Gerando Pacotes", "Aguarde...", 100, "Aguarde...", 100);
                            // The progress window takes the main form's icon from its resources.
                            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrincipal));
                            Progress.setIcon((System.Drawing.Icon)resources.GetObject("$this.Icon"));
                        }
                        if (PreenchePacoteDados(exibiProgress))
                        {
                            if (File.Exists(Application.StartupPath + "\\pacotedados.xml"))
                            {
                                // Both bars are set to 100 while the upload runs.
                                if (exibiProgress) Progress.UpdateProgress("Enviando Pacote...", 100, 100, "Aguarde...", 100, 100);
                                byte[] bytes = File.ReadAllBytes(Application.StartupPath + "\\pacotedados.xml");
                                if (WebService.SendFile(PathWs.PathAtualizacao, PathWs.NomePacoteAtualizacao, bytes, bytes.Length))
                                {
                                    if (exibiProgress) Progress.CloseProgress();
                                    // Success shows a message only when notifica is true; the
                                    // failure messages below always show.
                                    if (notifica)
                                    {
                                        Msg.Information("Atualizações enviadas com sucesso");
                                    }
                                }
                                else
                                {
                                    if (exibiProgress) Progress.CloseProgress();
                                    Msg.Information("Falha ao enviar atualizações.");
                                }
                            }
                            else
                            {
                                if (exibiProgress) Progress.CloseProgress();
                                Msg.Error("Pacote de Dados não encontrado.");
                            }
                        }
                        else
                        {
                            if (exibiProgress) Progress.CloseProgress();
                            Msg.Error("Não foi possivel criar pacotes de dados. Favor verificar conexão com banco de dados.");
                        }
                    }
                }
            }
            catch
            {
                // An exception can leave the progress window open, so it is closed here whenever
                // progress was requested.
                if (exibiProgress) Progress.CloseProgress();
                Msg.Error("Falha de conexão com WebService");
            }
        }

        /// <summary>
        /// Any exception from the server call counts as a version mismatch.
        /// </summary>
        private static bool ValidaVersaoWS(string versao)
        {
            try
            {
                return WebService.validaVersaoWS(versao);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the first line of WebService.vrs beside the executable, trims it, and asks the
        /// server to accept it. A missing file or a rejected version warns and returns false. An
        /// empty file makes ReadLine return null, so Trim throws and the catch shows the error and
        /// returns false.
        /// </summary>
        public static bool VerificarVrsWebService()
        {
            string versaoWebService;

            try
            {
                if (!File.Exists(Application.StartupPath + "\\WebService.vrs"))
                {
                    Msg.Warning("Arquivo WebService.vrs não foi encontrado. Favor verificar!");
                    return false;
                }
                using (StreamReader reader = File.OpenText(Application.StartupPath + "\\WebService.vrs"))
                {
                    versaoWebService = reader.ReadLine().Trim();
                }
                if (!ValidaVersaoWS(versaoWebService))
                {
                    Msg.Warning("Versão do Web Service não corresponde. Favor verificar!");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Msg.Error("Ocorreu um erro tentando verficar a versão do Web Service!");
                log.Save("Ocorreu um erro tentando verficar a versão do Web Service!", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Settles orders parked in Errors. Those carrying KV.Key are deleted when the server still
        /// lists them and moved into Pedidos otherwise; orders with another key stay where they
        /// are. An exception during one file's server check is logged and the scan goes on, while
        /// any other exception ends the scan silently.
        /// </summary>
        public static void VerificaErro()
        {
            try
            {
                VerificaDiretorios();
                // GetFiles returns full paths, so Path.GetFileName is used to rebuild each path
                // under Errors.
                String[] pedidos = Directory.GetFiles(Application.StartupPath + "\\Errors\\");
                if (pedidos.Length > 0)
                {
                    for (int i = 0; i < pedidos.Length; i++)
                    {
                        MobiFunctions.Pedido pedido = (MobiFunctions.Pedido)Srl.Deserialize(
                                                                            Application.StartupPath + "\\Errors\\" + Path.GetFileName(pedidos[i]),
                                                                            typeof(MobiFunctions.Pedido));
                        if (pedido.Key == KV.Key)
                        {
                            try
                            {
                                // If the server still has the file, RecebePedidos will fetch it
                                // again, so the local copy is dropped. Otherwise the copy in
                                // Errors is the only one left, and it goes back to Pedidos.
                                if (WebService.FileExists(PathWs.PathPedidos, Path.GetFileName(pedidos[i])))
                                {
                                    File.Delete(Application.StartupPath + "\\Errors\\" + Path.GetFileName(pedidos[i]));
                                }
                                else
                                {
                                    // File.Move throws when Pedidos already has that name; the
                                    // catch below logs it and the file stays in Errors.
                                    File.Move(Application.StartupPath + "\\Errors\\" + Path.GetFileName(pedidos[i]), Application.StartupPath + "\\Pedidos\\" + Path.GetFileName(pedidos[i]));
                                }
                            }
                            catch (Exception ex) { log.Save("Erro ao verificar se o pedido existe. Original Message:" + ex.Message); }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Replaces Conf with the contents of config.xml when that file exists; a missing or
        /// unreadable file keeps the current Conf.
        /// </summary>
        public static void CarregaConfig()
        {
            try
            {
                if (File.Exists(Application.StartupPath + "\\config.xml"))
                {
                    Conf = (Config)Srl.Deserialize(Application.StartupPath + "\\config.xml", typeof(Config));
                }
            }
            catch { }
        }

        /// <summary>
        /// Success is judged by the file being present afterwards, not by Serialize's result; any
        /// exception gives false.
        /// </summary>
        public static bool SalvaConfig()
        {
            try
            {
                Srl.Serialize(Application.StartupPath + "\\config.xml", typeof(Config), Conf, SerializeFormats.Xml);
                return File.Exists(Application.StartupPath + "\\config.xml");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Counts the entries in the server's order listing; a failed call gives 0, the same as an
        /// empty listing.
        /// </summary>
        public static int VerificaQtdePedidos()
        {
            try
            {
                String[] pedidos = WebService.getListFiles(PathWs.PathPedidos, true);
                return pedidos.Length;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns TestConnection's answer; an exception shows a message, logs the exception and
        /// returns false.
        /// </summary>
        public static bool VerificarConexaoWebService()
        {
            try
            {
                return WebService.TestConnection();
            }
            catch (Exception ex)
            {
                Msg.Information("Este endereço de Web não é um WebService Válido ou a conexão com a internet foi perdida! Por Favor verifique suas configurações!");

                log.Save("Não foi possível encontrar o Web Service!", ex);
                return false;
            }
        }

        /// <summary>
        /// Inserts one received order. Item rows are built from the order and from each product's
        /// database record, then the header is inserted, then one payment row per form, and finally
        /// a financial entry is made when every insert succeeded and the sales parameter asks for
        /// it. nSave starts false, so an order with no items returns false.
        /// </summary>
        public static bool GravaPedido(MobiFunctions.Pedido p, DateTime DataEmissao)
        {
            bool nSave = false;
            Draberix.Sql_Assistant.SqlAssistant Assist = new Draberix.Sql_Assistant.SqlAssistant(Dados.db);
            bsPEDIDO tabela = new bsPEDIDO(Dados.db, Assist);
            tabela.CodVendedor = p.CodVendedor;
            //Verificando a Comissão do Vendedor
            decimal ComisVend = Assist.Database.SQL("select comissao from cdvendedores " +
                                                    "where codvendedor = " + p.CodVendedor.ToString()).ToDecimal();
            //Verificando o tipo da Comissão
            string tipoComissao = Assist.Database.SQL("select TIPO_COMISSAO from PARAM_VENDAS").ToString();

            // An item list that is null or empty skips every insert and leaves nSave false.
            if (p != null && p.Itens != null && p.Itens.Count > 0)
            {
                for (int i = 0; i < p.Itens.Count; i++)
                {
                    FindProd fProd = new FindProd(Dados.db, Dados.dbu, true);
                    Prod produto = new Prod();
                    // Cost, genre, group, subgroup, product code and unit come from the database
                    // record; description, price, quantity, total, discount and increase come from
                    // the order.
                    fProd.BuscaProduto(ref produto, p.Itens[i].CodBarra);
                    tabela.PedidoItens.Add(new bsPEDIDOITEM(Dados.db, Assist));
                    tabela.PedidoItens[i].Tab.CODBARRA = p.Itens[i].CodBarra;
                    tabela.PedidoItens[i].Tab.DESCRICAO = p.Itens[i].Descricao;
                    tabela.PedidoItens[i].Tab.CODVENDEDOR = p.CodVendedor;
                    tabela.PedidoItens[i].Tab.OBS = "";
                    tabela.PedidoItens[i].Tab.PRECOCUST = produto.Custo;
                    tabela.PedidoItens[i].Tab.PRECOVEND = p.Itens[i].VlrUnitario;
                    tabela.PedidoItens[i].Tab.QTDE = p.Itens[i].Qtde;
                    tabela.PedidoItens[i].Tab.TOTALITEM = p.Itens[i].TotalItem;
                    tabela.PedidoItens[i].Tab.PERACRES = p.Itens[i].Acrescimo.Percent;
                    tabela.PedidoItens[i].Tab.VLRACRES = p.Itens[i].Acrescimo.Value;
                    tabela.PedidoItens[i].Tab.VLRDESC = p.Itens[i].Desconto.Value;
                    tabela.PedidoItens[i].Tab.PERDESC = p.Itens[i].Desconto.Percent;
                    tabela.PedidoItens[i].Tab.CODGENERO = produto.CodGenero;
                    tabela.PedidoItens[i].Tab.CODGRUPO = produto.CodGrupo;
                    tabela.PedidoItens[i].Tab.CODSUBGRUPO = produto.CodSubGrupo;
                    tabela.PedidoItens[i].Tab.CODPROD = produto.CodProd;
                    tabela.PedidoItens[i].Tab.UNIDADE = produto.Unidade;
                    tabela.PedidoItens[i].Tab.STATUS = "AB";
                    //Atribuindo a comissão do Pedido
                    if (tipoComissao == "V")
                    {
                        // Commission type V gives every item the seller's commission from
                        // cdvendedores; any other value uses the product's own commission percent.
                        tabela.PedidoItens[i].Tab.COMISSAO = ComisVend;
                    }
                    else
                    {
                        tabela.PedidoItens[i].Tab.COMISSAO = produto.Comissao.Percent;
                    }
                }

                tabela.Tab.CODCLI = p.CodCli;
                tabela.Tab.CODTPENTR = 1;
                tabela.Tab.OBS = p.ObsGeral;
                tabela.Tab.VLRDESC = p.Desconto.Value;
                tabela.Tab.PERDESC = p.Desconto.Percent;
                tabela.Tab.VLRACRES = p.Acrescimo.Value;
                tabela.Tab.PERACRES = p.Acrescimo.Percent;
                tabela.Tab.VLRPAGO = p.Total;
                tabela.Tab.VLRTOTAL = p.Total;
                tabela.Tab.IDPEDPROPORIGEM = 3; //Gerado V.Desk (vendatablet)
                tabela.Tab.STATUS = "AB";                
                tabela.Tab.NOMECOMPT = System.Environment.MachineName;
                tabela.Tab.DTEMISSAO = DataEmissao;
                tabela.Tab.HREMISSAO = DataEmissao;
                
                tabela.Tab.CODTEMPLATE = -1;
                // The items were added to tabela before this header Insert. The payment rows are
                // built after it and copy the header's CODPEDIDO.
                nSave = tabela.Save(Draberix.Sql_Assistant.enmCrud.Insert);

                for (int i = 0; i < p.Formas.Count; i++)
                {
                    tabela.PedidoFormaPgto.Add(new bsPEDIDOFORMAPGTO(Dados.db, Assist));
                    tabela.PedidoFormaPgto[i].Tab.CODCOND = p.Formas[i].CodCondicao;
                    tabela.PedidoFormaPgto[i].Tab.CODFORMA = p.Formas[i].CodForma;
                    tabela.PedidoFormaPgto[i].Tab.CODPEDIDO = tabela.Tab.CODPEDIDO;
                    tabela.PedidoFormaPgto[i].Tab.VLRFORMAPGTO = p.Formas[i].Valor;
                    // The && stops calling Save once an earlier save has returned false, so the
                    // remaining payment rows are not inserted and the result stays false.
                    nSave = nSave && tabela.PedidoFormaPgto[i].Save(Draberix.Sql_Assistant.enmCrud.Insert);
                }
            }

            // Financial posting happens only when every insert reported success and
            // LancaPedidoNoFinanceiro is set.
            if (nSave && Dados.par.Vendas.LancaPedidoNoFinanceiro)
            {
                _LancamentoFinanceiro.Lancar(p, DataEmissao);
            }
            return nSave;
        }
    }//Gbl
}
