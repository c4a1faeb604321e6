/*
 * Stores three settings, each a private field behind a get/set property with no validation; the
 * strings start empty and the integer starts at zero.
 */
using System;

namespace MVSellerDesk
{
    /// <summary>
    /// Binary serialization records the private field names, so renaming them breaks reading
    /// previously saved data.
    /// </summary>
    [System.Serializable]
    public class Config
    {
        int _TempoVerifica = 0;
        string _EndWebService = "";
        string _SenhaPalm = "";

        public string EndWebService
        {
            get { return _EndWebService; }
            set { _EndWebService = value; }
        }
        public int TempoVerifica
        {
            get { return _TempoVerifica; }
            set { _TempoVerifica = value; }
        }
        public string SenhaPalm
        {
            get { return _SenhaPalm; }
            set { _SenhaPalm = value; }
        }
    }
}
