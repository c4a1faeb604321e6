/*
 * Builds the shared data context from the command-line arguments: a database connection, then the
 * utility, parameter and login objects that depend on it.
 */
namespace MVSellerDesk
{
    using Draberix.Sql_Assistant;
    using Draberix.Solus;
    using Draberix.Solus.Data;
    using Draberix.Database;
    using Draberix.Solus.Param;

    /// <summary>
    /// One instance is kept in Gbl.Dados, and the rest of the program reaches the connection, login
    /// and parameters through it.
    /// </summary>
    public class _Dados
    {
        public DatabaseConnection db;
        public dbUtils dbu;
        public Login lgn;
        public Parametros par;
        /// <summary>
        /// Passagem de parametros ao módulo (1) server, (2) database, (3) user, (4) password, (5) porta
        /// </summary>
        /// <param name="Args">Parametros de configuração</param>
        public _Dados(string[] Args)
        {
            // Exactly 3, 4 or 5 arguments pick the matching DatabaseConnection constructor; any
            // other count, including 0, 1 or more than 5, uses the default one.
            switch (Args.Length)
            {
                case 5:
                    db = new DatabaseConnection(Args[0], Args[1], Args[2], Args[3], Args[4]);
                    break;
                case 4:
                    db = new DatabaseConnection(Args[0], Args[1], Args[2], Args[3]);
                    break;
                case 3:
                    db = new DatabaseConnection(Args[0], Args[1], Args[2]);
                    break;
                default:
                    db = new DatabaseConnection();
                    break;
            }

            // These objects take db, so they must be created after the switch.
            dbu = new dbUtils(db);
            par = new Parametros(db);
            lgn = new Login(db, dbu);

            // Sls is initialized and the Geral and Vendas groups are opened here; Program opens
            // them again afterwards.
            Sls.Inicialize(db);
            par.Geral.Open();
            par.Vendas.Open();
        }

    }
}
