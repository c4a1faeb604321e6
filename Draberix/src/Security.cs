/*
 * Stops the program when the database release differs from the one the code was built for, and
 * shows both numbers.
 */
using Draberix.Class;
using Draberix.Database;
using Draberix.Dialog;

namespace Draberix.Security
{
    public static class ReleaseVersion
    {
        /// <summary>
        /// O release do banco (VERSAOBANCO.RELEASE) que esta versão do programa exige.
        /// </summary>
        public const int ReleaseExigido = 1;

        public static bool Release(DatabaseConnection db)
        {
            int release = ConvertValue.ToInt(db.SQL("SELECT MAX(RELEASE) FROM VERSAOBANCO"));
            // The test is exact equality, so a newer database fails as well as an older one.
            if (release == ReleaseExigido) return true;
            Msg.Error("O banco de dados está no release " + release + ", mas esta versão do programa exige o release " + ReleaseExigido + ".");
            return false;
        }
    }
}
