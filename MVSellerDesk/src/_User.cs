/*
 * Holds a user's code, store, name and password.
 */
namespace MVSellerDesk
{
    public class _User
    {
        public int coduser = 0;
        public string codloja = "";
        public string username = "";
        public string password = "";         
    }
}
