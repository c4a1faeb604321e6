/*
 * Holds the data model and file loaders for an order-entry program. Funcoes, Dados and Registro
 * read or write XML files in the folder given by Dados.strCaminhoLocal, and Registro builds its
 * own path from it. Dados.ObterDados fills a PacoteDados with lists of Vendedor, Cliente, Produto,
 * FormaPgto, CliVendedor and TabPreco plus limits and flags. PedidoItem derives its prices on each
 * read: base price adjusted by its TabPreco percentage, times quantity, through Cnv.Trunc, then
 * plus Acrescimo and minus Desconto. Registro keeps a few combo, text and check values between
 * runs through Open and Save.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Draberix.Class;

namespace MobiFunctions
{
    /// <summary>
    /// Static helpers; both loaders build their paths from Dados.strCaminhoLocal, so they read from
    /// the executable's folder and not the current directory.
    /// </summary>
    public static class Funcoes
    {
        /// <summary>
        /// Returns a SHA-1 digest of aPwd as a string of decimal byte values, so equal inputs
        /// always give equal text and stored text can be compared with a fresh result.
        /// </summary>
        public static string Crypto(string aPwd)
        {
            System.Security.Cryptography.SHA1Managed sha1 = new System.Security.Cryptography.SHA1Managed();

            // UnicodeEncoding.Unicode gives UTF-16 little-endian bytes, two per character, so the
            // same password hashed as ASCII or UTF-8 would give a different digest; a null aPwd
            // makes GetBytes throw ArgumentNullException.
            byte[] pwdHash = sha1.ComputeHash(
                System.Text.UnicodeEncoding.Unicode.GetBytes(aPwd)
            );

            System.Text.StringBuilder sb = new StringBuilder();
            // Each of the 20 digest bytes is written in decimal with no padding or separator.
            // Bytes 7 and 255 become "7255", so the result is 20 to 60 characters long and cannot
            // be split back into bytes.
            foreach (byte b in pwdHash)
                sb.Append(b.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Returns true and the deserialized Configuracoes when the file is present. Otherwise it
        /// returns false with a default-constructed object.
        /// </summary>
        public static bool CarregaConfig(out Configuracoes Config)
        {
            // An out parameter must be set on every path, and setting it first means a false
            // return still gives the caller a usable non-null default.
            Config = new Configuracoes();
            if
                (System.IO.File.Exists(Dados.strCaminhoLocal + "\\config.xml"))
            {
                // There is no try block here, so a deserializer exception reaches the caller,
                // unlike CarregaChave and Dados.ObterDados, which turn failures into a return
                // value.
                Config = (Configuracoes)Draberix.Mobile.Srl.Deserialize(Dados.strCaminhoLocal + "config.xml", typeof(Configuracoes));
                return true;
            }
            else return false;

        }

        /// <summary>
        /// Returns the stored KeyVerification, or null both when key.xml is absent and when reading
        /// it throws, so callers must test for null before using Key.
        /// </summary>
        public static KeyVerification CarregaChave()
        {
            try
            {
                if (System.IO.File.Exists(Dados.strCaminhoLocal + "\\key.xml"))
                {
                    return (KeyVerification)Draberix.Mobile.Srl.Deserialize(Dados.strCaminhoLocal + "\\key.xml", typeof(KeyVerification));
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

        }
    }

    /// <summary>
    /// One order line whose unit price, subtotal and total are computed from the stored fields on
    /// every read and are never cached.
    /// </summary>
    [Serializable]
    public class PedidoItem
    {
        private string _Descricao;
        private decimal _PrecoVenda;
        private string _CodBarra;
        private decimal _Qtde;
        private DecimalType _Acrescimo;
        private DecimalType _Desconto;
        /// <summary>
        /// Price table whose Percentual adjusts PrecoVenda in VlrUnitario; it is held by reference,
        /// so changes to that TabPreco show up here at once.
        /// </summary>
        private TabPreco m_TabPreco;

        /// <summary>
        /// Creates every sub-object so the derived price properties can be read right away; with
        /// Qtde 0 the product passed to Cnv.Trunc is 0.
        /// </summary>
        public PedidoItem()
        {
            this.CodBarra = "";
            this.Qtde = 0;
            this.PrecoVenda = 0;
            this.Descricao = "";
            this.Acrescimo = new DecimalType();
            this.Desconto = new DecimalType();
            this.TabPreco = new TabPreco();
        }

        /// <summary>
        /// aTabPreco is stored as given; if it is null, reading VlrUnitario, SubTotalItem or
        /// TotalItem throws NullReferenceException. Acrescimo and Desconto always start as new
        /// DecimalType objects.
        /// </summary>
        public PedidoItem(string aCodBarra, string aDescricao, decimal aQtde, decimal aPreco,
                            TabPreco aTabPreco)
        {
            this.CodBarra = aCodBarra;
            this.Qtde = aQtde;
            this.PrecoVenda = aPreco;
            this.Descricao = aDescricao;
            this.TabPreco = aTabPreco;
            this.Acrescimo = new DecimalType();
            this.Desconto = new DecimalType();
        }

        public string Descricao
        {
            get { return _Descricao; }
            set { _Descricao = value; }
        }

        public decimal PrecoVenda
        {
            get { return _PrecoVenda; }
            set { _PrecoVenda = value; }
        }

        public string CodBarra
        {
            get { return _CodBarra; }
            set { _CodBarra = value; }
        }

        public decimal Qtde
        {
            get { return _Qtde; }
            set { _Qtde = value; }
        }

        public DecimalType Acrescimo
        {
            get { return _Acrescimo; }
            set { _Acrescimo = value; }
        }

        public DecimalType Desconto
        {
            get { return _Desconto; }
            set { _Desconto = value; }
        }

        public TabPreco TabPreco
        {
            get { return m_TabPreco; }
            set { m_TabPreco = value; }
        }

        /// <summary>
        /// Applies the table percentage as a multiplier: PrecoVenda 10 with Percentual -5 gives 10
        /// * (95 / 100) = 9.5. Decimal arithmetic keeps the division exact for such values.
        /// </summary>
        public decimal VlrUnitario
        {
            get
            {
                return PrecoVenda * ((100 + TabPreco.Percentual) / 100);
            }
        }

        /// <summary>
        /// Multiplies the adjusted unit price by the quantity and passes the result to Cnv.Trunc
        /// with 2. For example, 9.5 * 3 = 28.5 goes in, and every later total and limit check
        /// starts from this value.
        /// </summary>
        public decimal SubTotalItem
        {
            get
            {
                return Draberix.Mobile.Cnv.Trunc(VlrUnitario * Qtde, 2);
            }
        }

        /// <summary>
        /// Acrescimo.Value is added and Desconto.Value subtracted after Cnv.Trunc has run, so those
        /// amounts do not go through it. A subtotal of 28.50 with 1.00 added and 2.00 off gives
        /// 27.50.
        /// </summary>
        public decimal TotalItem
        {
            get
            {
                return SubTotalItem + Acrescimo.Value - Desconto.Value;
            }
        }

        /// <summary>
        /// Copies every field except TabPreco, so the target keeps its own table and its
        /// VlrUnitario can differ from pi's even with the same PrecoVenda.
        /// </summary>
        public void Assign(PedidoItem pi)
        {
            this.Descricao = pi.Descricao;
            this.PrecoVenda = pi.PrecoVenda;
            this.CodBarra = pi.CodBarra;
            this.Qtde = pi.Qtde;
            this.Acrescimo = pi.Acrescimo;
            this.Desconto = pi.Desconto;
        }

        /// <summary>
        /// Only a percentage strictly above max counts: with max 10, Percent 12 returns true and
        /// Percent 10 returns false. On excess, CalcValue gets max and the current SubTotalItem, so
        /// quantity, price and table must be final before this call.
        /// </summary>
        public bool UltrapassouMaxAcres(decimal max)
        {
            if (Acrescimo.Percent > max)
            {
                Acrescimo.CalcValue(max, SubTotalItem);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works like UltrapassouMaxAcres for Desconto. The true result lets the caller report that
        /// the entered discount was replaced by one computed from max.
        /// </summary>
        public bool UltrapassouMaxDesc(decimal max)
        {
            if (Desconto.Percent > max)
            {
                Desconto.CalcValue(max, SubTotalItem);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Payment line of an order holding form and condition codes, their descriptions and the
    /// amount; the constructors store what they are given without checks.
    /// </summary>
    [Serializable]
    public class PedidoForma
    {
        private string _DescCond;
        private string _DescForm;
        private int _CodForma;
        private int _CodCondicao;
        private decimal _Valor;

        public PedidoForma()
        {
            this.CodForma = 0;
            this.CodCondicao = 0;
            this.Valor = 0;
            this.DescForm = "";
            this.DescCond = "";
        }

        public PedidoForma(int aCodForma, int aCodCondicao, decimal aValor,
                            string aDescForm, string aDescCond)
        {
            this.CodForma = aCodForma;
            this.CodCondicao = aCodCondicao;
            this.Valor = aValor;
            this.DescForm = aDescForm;
            this.DescCond = aDescCond;
        }

        public string DescCond
        {
            get { return _DescCond; }
            set { _DescCond = value; }
        }

        public string DescForm
        {
            get { return _DescForm; }
            set { _DescForm = value; }
        }

        public int CodForma
        {
            get { return _CodForma; }
            set { _CodForma = value; }
        }

        public int CodCondicao
        {
            get { return _CodCondicao; }
            set { _CodCondicao = value; }
        }

        public decimal Valor
        {
            get { return _Valor; }
            set { _Valor = value; }
        }

    }

    /// <summary>
    /// Owns the loaded PacoteDados and supplies the folder path every file loader in this namespace
    /// uses.
    /// </summary>
    public class Dados
    {
        /// <summary>
        /// Starts as an empty package, so code reading it before or without a successful ObterDados
        /// sees empty lists rather than null.
        /// </summary>
        public PacoteDados PacoteDados = new PacoteDados();

        public static string strCaminhoLocal
        {
            get
            {
                // Recomputed on each access from the first module of the executing assembly. The
                // trailing backslash lets callers append a bare file name; callers that add "\\"
                // get a doubled separator.
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName) + @"\";
            }
        }

        /// <summary>
        /// Returns true only when pacotedados.xml exists and deserializes; a missing file or any
        /// exception returns false.
        /// </summary>
        public bool ObterDados()
        {
            try
            {
                if(System.IO.File.Exists(strCaminhoLocal + "pacotedados.xml"))
                {
                    // The field is replaced only after deserialization succeeds, so on failure the
                    // earlier package, default or loaded, stays in place.
                    PacoteDados = (PacoteDados)Draberix.Mobile.Srl.Deserialize(strCaminhoLocal + "pacotedados.xml", typeof(PacoteDados));
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

    }

    /// <summary>
    /// Wrapper for one integer key read from key.xml by Funcoes.CarregaChave; Key is 0 unless the
    /// file sets it.
    /// </summary>
    [Serializable]
    public class KeyVerification
    {
        public KeyVerification() { }

        public int Key
        {
            get
            {
                return _Key;
            }
            set
            {
                _Key = value;
            }
        }

        private int _Key = 0;
    }

    /// <summary>
    /// Everything ObterDados loads at once: the reference lists plus Key, SenhaPalm, NomeFantasia,
    /// the discount and surcharge limits and two flags.
    /// </summary>
    [Serializable]
    public class PacoteDados
    {
        private List<Vendedor> _Vendedores;
        private List<Cliente> _Clientes;
        private List<Produto> _Produtos;
        private List<FormaPgto> _FormasPgto;
        private List<CliVendedor> _ClienteVendedor;
        private List<TabPreco> _TabelasPreco;
        private int _Key;
        private string _SenhaPalm;
        private string _NomeFantasia;
        private decimal _Desc_Max_Permitido;
        private decimal _Acres_Max_Permitido;
        private bool _TruncarValores;
        private bool _UsaTabPreco;

        /// <summary>
        /// Every list starts empty and not null, so a package with missing elements can still be
        /// enumerated. UsaTabPreco is not assigned and stays false by default.
        /// </summary>
        public PacoteDados()
        {
            this.Vendedores = new List<Vendedor>();
            this.Clientes = new List<Cliente>();
            this.Produtos = new List<Produto>();
            this.FormasPgto = new List<FormaPgto>();
            this.ClienteVendedor = new List<CliVendedor>();
            this.TabelasPreco = new List<TabPreco>();
            this.Key = 0;
            this.SenhaPalm = "";
            this.NomeFantasia = "";
            this.Desc_Max_Permitido = 0;
            this.Acres_Max_Permitido = 0;
            this.TruncarValores = false;
        }

        public List<Vendedor> Vendedores
        {
            get { return _Vendedores; }
            set { _Vendedores = value; }
        }

        public List<Cliente> Clientes
        {
            get { return _Clientes; }
            set { _Clientes = value; }
        }

        public List<Produto> Produtos
        {
            get { return _Produtos; }
            set { _Produtos = value; }
        }

        public List<FormaPgto> FormasPgto
        {
            get { return _FormasPgto; }
            set { _FormasPgto = value; }
        }

        public List<CliVendedor> ClienteVendedor
        {
            get { return _ClienteVendedor; }
            set { _ClienteVendedor = value; }
        }

        public List<TabPreco> TabelasPreco
        {
            get { return _TabelasPreco; }
            set { _TabelasPreco = value; }
        }

        public int Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        public string SenhaPalm
        {
            get { return _SenhaPalm; }
            set { _SenhaPalm = value; }
        }

        public string NomeFantasia
        {
            get { return _NomeFantasia; }
            set { _NomeFantasia = value; }
        }

        /// <summary>
        /// Percentual máximo de desconto , de 0 a 100, permitido para o vendedor,
        /// 0 significa que não tem permissão para conceder desconto.
        /// </summary>
        public decimal Desc_Max_Permitido
        {
            get { return _Desc_Max_Permitido; }
            set { _Desc_Max_Permitido = value; }
        }

        /// <summary>
        /// Percentual máximo de acrescimo, de 0 a 100, permitido para o vendedor,
        /// 0 significa que não tem permissão para conceder acrescimo.
        /// </summary>
        public decimal Acres_Max_Permitido
        {
            get { return _Acres_Max_Permitido; }
            set { _Acres_Max_Permitido = value; }
        }

        public bool TruncarValores
        {
            get { return _TruncarValores; }
            set { _TruncarValores = value; }
        }

        public bool UsaTabPreco
        {
            get { return _UsaTabPreco; }
            set { _UsaTabPreco = value; }
        }
    }

    /// <summary>
    /// Links a CodCli to a CodVend, with CodCliVend as the link's own code; the default constructor
    /// sets all three to 0.
    /// </summary>
    [Serializable]
    public class CliVendedor
    {
        private int _CodCliVend;
        private int _CodCli;
        private int _CodVend;

        public CliVendedor()
        {
            this.CodCliVend = 0;
            this.CodCli = 0;
            this.CodVend = 0;
        }

        public CliVendedor(int aCodCliVend, int aCodCli, int aCodVend)
        {
            this.CodCliVend = aCodCliVend;
            this.CodCli = aCodCli;
            this.CodVend = aCodVend;
        }

        public int CodCliVend
        {
            get { return _CodCliVend; }
            set { _CodCliVend = value; }
        }

        public int CodCli
        {
            get { return _CodCli; }
            set { _CodCli = value; }
        }

        public int CodVend
        {
            get { return _CodVend; }
            set { _CodVend = value; }
        }
    }

    /// <summary>
    /// Vendedor record of code, name and Senha; the default constructor sets the strings to "" so
    /// they are never null after it.
    /// </summary>
    [Serializable]
    public class Vendedor
    {
        private int _Cod;
        private string _Nome;
        private string mSenha;

        public Vendedor()
        {
            this.Cod = 0;
            this.Nome = "";
            this.Senha = "";
        }

        public Vendedor(int aCod, string aNome, string aSenha)
        {
            this.Cod = aCod;
            this.Nome = aNome;
            this.Senha = aSenha;
        }

        public int Cod
        {
            get { return _Cod; }
            set { _Cod = value; }
        }

        public string Nome
        {
            get { return _Nome; }
            set { _Nome = value; }
        }

        public string Senha
        {
            get { return mSenha; }
            set { mSenha = value; }
        }
    }

    /// <summary>
    /// Cliente record; each string starts as "" in the default constructor, so empty text means not
    /// supplied.
    /// </summary>
    [Serializable]
    public class Cliente
    {
        private int _Cod;
        private string _RazSocial;
        private string _CNPJ;
        private string _CPF;
        private string _Fantasia;
        private string _IE;
        private string _Fone;

        public Cliente()
        {
            this.Cod = 0;
            this.RazSocial = "";
            this.CNPJ = "";
            this.CPF = "";
            this.Fantasia = "";
            this.IE = "";
            this.Fone = "";
        }

        public Cliente(int aCod, string aRazSocial, string aCNPJ, string aCPF, string aFantasia,
                        string aIE, string aFone)
        {
            this.Cod = aCod;
            this.RazSocial = aRazSocial;
            this.CNPJ = aCNPJ;
            this.CPF = aCPF;
            this.Fantasia = aFantasia;
            this.IE = aIE;
            this.Fone = aFone;
        }

        public int Cod
        {
            get { return _Cod; }
            set { _Cod = value; }
        }

        public string RazSocial
        {
            get { return _RazSocial; }
            set { _RazSocial = value; }
        }

        public string CNPJ
        {
            get { return _CNPJ; }
            set { _CNPJ = value; }
        }

        public string CPF
        {
            get { return _CPF; }
            set { _CPF = value; }
        }

        public string Fantasia
        {
            get { return _Fantasia; }
            set { _Fantasia = value; }
        }

        public string IE
        {
            get { return _IE; }
            set { _IE = value; }
        }

        public string Fone
        {
            get { return _Fone; }
            set { _Fone = value; }
        }
    }

    /// <summary>
    /// Produto record with stock, price, fraction and promotion flags, and alternative codes.
    /// </summary>
    [Serializable]
    public class Produto
    {
        /// <summary>
        /// Both constructors create an empty list, so CodAlternativos is empty and not null until
        /// items are added or deserialized.
        /// </summary>
        private List<CodAlternativo> _CodAlternativos;
        private decimal _PrecoVend;
        private decimal _EstoAtu;
        private string _CodBarra;
        private string _Descricao;
        private bool _PermiteFracionamento;
        private bool _Promocao;
        private DateTime _DataPromocaoAte;
        private string _CodFabricante;

        public Produto()
        {
            this.CodBarra = "";
            this.Descricao = "";
            this.EstoAtu = 0;
            this.PrecoVend = 0;
            this.PermiteFracionamento = false;
            this.Promocao = false;
            // Defaults to DateTime.MinValue while Promocao defaults to false.
            this.DataPromocaoAte = DateTime.MinValue;
            this.CodFabricante = "";
            this.CodAlternativos = new List<CodAlternativo>();
        }

        public Produto(string aCodBarra, string aDescricao, decimal aEstoAtu, decimal aPrecoVend, bool aPermFrac,
            bool aPromocao, DateTime aDataPromocaoAte, string aCodFabric)
        {
            this.CodBarra = aCodBarra;
            this.Descricao = aDescricao;
            this.EstoAtu = aEstoAtu;
            this.PrecoVend = aPrecoVend;
            this.PermiteFracionamento = aPermFrac;
            this.Promocao = aPromocao;
            this.DataPromocaoAte = aDataPromocaoAte;
            this.CodFabricante = aCodFabric;
            this.CodAlternativos = new List<CodAlternativo>();
        }

        public List<CodAlternativo> CodAlternativos
        {
            get { return _CodAlternativos; }
            set { _CodAlternativos = value; }
        }

        public decimal PrecoVend
        {
            get { return _PrecoVend; }
            set { _PrecoVend = value; }
        }

        public decimal EstoAtu
        {
            get { return _EstoAtu; }
            set { _EstoAtu = value; }
        }

        public string CodBarra
        {
            get { return _CodBarra; }
            set { _CodBarra = value; }
        }

        public string Descricao
        {
            get { return _Descricao; }
            set { _Descricao = value; }
        }

        public bool PermiteFracionamento
        {
            get { return _PermiteFracionamento; }
            set { _PermiteFracionamento = value; }
        }

        public bool Promocao
        {
            get { return _Promocao; }
            set { _Promocao = value; }
        }
        public DateTime DataPromocaoAte
        {
            get { return _DataPromocaoAte; }
            set { _DataPromocaoAte = value; }
        }

        public string CodFabricante
        {
            get { return _CodFabricante; }
            set { _CodFabricante = value; }
        }
    }

    /// <summary>
    /// Price table whose Percentual is applied by PedidoItem.VlrUnitario as (100 + Percentual) /
    /// 100.
    /// </summary>
    public class TabPreco
    {
        private int _Codigo;
        private int _idxCondicao;
        private string _Descricao;
        /// <summary>
        /// Neither constructor sets this, so it starts at 0 and leaves PedidoItem.VlrUnitario equal
        /// to PrecoVenda.
        /// </summary>
        private decimal _Percentual;

        public TabPreco()
        {
            this.Codigo = 0;
            this.idxCondicao = 0;
            this.Descricao = "";
        }

        public TabPreco(int aCodigo, int aidxCondicao, string aDescricao)
        {
            this.Codigo = aCodigo;
            this.idxCondicao = aidxCondicao;
            this.Descricao = aDescricao;
        }

        public int Codigo
        {
            get { return _Codigo; }
            set { _Codigo = value; }
        }

        public int idxCondicao
        {
            get { return _idxCondicao; }
            set { _idxCondicao = value; }
        }

        public string Descricao
        {
            get { return _Descricao; }
            set { _Descricao = value; }
        }

        public decimal Percentual
        {
            get { return _Percentual; }
            set { _Percentual = value; }
        }

        /// <summary>
        /// Both adjusters change Percentual in place and add up: from 0, AddPercDesconto(5) then
        /// AddPercAcrescimo(2) leaves -3, so VlrUnitario becomes PrecoVenda * 0.97 for every
        /// PedidoItem sharing this instance.
        /// </summary>
        public void AddPercDesconto(decimal PercDesconto)
        {
            this.Percentual -= PercDesconto;
        }

        public void AddPercAcrescimo(decimal PercAcrescimo)
        {
            this.Percentual += PercAcrescimo;
        }

    }

    /// <summary>
    /// FormaPgto with its list of CondFormaPgto; both constructors start Condicoes as an empty
    /// list.
    /// </summary>
    [Serializable]
    public class FormaPgto
    {
        private List<CondFormaPgto> _Condicoes;
        private int _Cod;
        private string _Descricao;

        public FormaPgto()
        {
            this.Cod = 0;
            this.Descricao = "";
            this.Condicoes = new List<CondFormaPgto>();
        }
        public FormaPgto(int aCod, string aDescricao)
        {
            this.Cod = aCod;
            this.Descricao = aDescricao;
            this.Condicoes = new List<CondFormaPgto>();
        }

        public List<CondFormaPgto> Condicoes
        {
            get { return _Condicoes; }
            set { _Condicoes = value; }
        }

        public int Cod
        {
            get { return _Cod; }
            set { _Cod = value; }
        }

        public string Descricao
        {
            get { return _Descricao; }
            set { _Descricao = value; }
        }
    }

    /// <summary>
    /// One condition of a FormaPgto, with a code, an idxCondicao and a description, all set to 0 or
    /// "" by default.
    /// </summary>
    [Serializable]
    public class CondFormaPgto
    {
        private int _Cod;
        private int _idxCondicao;
        private string _Descricao;

        public CondFormaPgto()
        {
            this.Cod = 0;
            this.idxCondicao = 0;
            this.Descricao = "";
        }

        public CondFormaPgto(int aCod, int aidxCondicao, string aDescricao)
        {
            this.Cod = aCod;
            this.idxCondicao = aidxCondicao;
            this.Descricao = aDescricao;
        }

        public int Cod
        {
            get { return _Cod; }
            set { _Cod = value; }
        }

        public int idxCondicao
        {
            get { return _idxCondicao; }
            set { _idxCondicao = value; }
        }

        public string Descricao
        {
            get { return _Descricao; }
            set { _Descricao = value; }
        }
    }

    /// <summary>
    /// Extra barcode for a Produto, stored in Produto.CodAlternativos with its own integer code.
    /// </summary>
    [Serializable]
    public class CodAlternativo
    {
        private int _CodAlter;
        private string _Barra;

        public CodAlternativo()
        {
            this.CodAlter = 0;
            this.Barra = "";
        }

        public CodAlternativo(int aCodAlter, string aBarra)
        {
            this.Barra = aBarra;
            this.CodAlter = aCodAlter;
        }

        public int CodAlter
        {
            get { return _CodAlter; }
            set { _CodAlter = value; }
        }

        public string Barra
        {
            get { return _Barra; }
            set { _Barra = value; }
        }
    }

    /// <summary>
    /// Stores the combo indexes, texts and check state in Registro.xml next to the executable so
    /// they come back on the next run.
    /// </summary>
    [Serializable]
    public class Registro
    {
        private string rgFile = "";
        private int _cmbCliente = 0;
        private int _cmbItens = 0;
        private string _txtCliente = "";
        private string _txtItens = "";
        private bool _chkCLiVendedor = false;

        public Registro()
        {
            // The path is set on every construction, so each instance reads and writes the same
            // file.
            rgFile = Dados.strCaminhoLocal + "\\Registro.xml";
        }

        /// <summary>
        /// Loads Registro.xml into this instance and returns true, or returns false on any failure,
        /// including a missing file.
        /// </summary>
        public bool Open()
        {
            try
            {
                // The loaded object cannot replace this one, so it is read into a temporary and
                // each property is copied; a failure leaves all current values untouched.
                var tmp = (Registro)Draberix.Mobile.Srl.Deserialize(rgFile, typeof(Registro));
                this.cmbCliente = tmp.cmbCliente;
                this.cmbItens = tmp.cmbItens;
                this.txtCliente = tmp.txtCliente;
                this.txtItens = tmp.txtItens;
                this.ChkCLiVendedor = tmp.ChkCLiVendedor;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes this instance's properties to rgFile, returning false instead of throwing if
        /// serialization fails.
        /// </summary>
        public bool Save()
        {
            try
            {
                Draberix.Mobile.Srl.Serialize(rgFile, this, typeof(Registro));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public int cmbCliente
        {
            get
            {
                return _cmbCliente;
            }
            set
            {
                _cmbCliente = value;
            }
        }

        public int cmbItens
        {
            get
            {
                return _cmbItens;
            }
            set
            {
                _cmbItens = value;
            }
        }

        public string txtCliente
        {
            get
            {
                return _txtCliente;
            }
            set
            {
                _txtCliente = value;
            }
        }

        public string txtItens
        {
            get
            {
                return _txtItens;
            }
            set
            {
                _txtItens = value;
            }
        }

        public bool ChkCLiVendedor
        {
            get
            {
                return _chkCLiVendedor;
            }
            set
            {
                _chkCLiVendedor = value;
            }
        }
    }



    /// <summary>
    /// Fixed server folder paths and the update package file name, with no state of its own.
    /// </summary>
    public class CfgWebService
    {
        public string PathPedidos { get { return @"\SERVERFILES\PEDIDOS\"; } }

        public string PathAtualizacao { get { return @"\SERVERFILES\ATUALIZA\"; } }

        public string NomePacoteAtualizacao { get { return "PacoteDados.xml"; } }

    }

    /// <summary>
    /// Pairs an integer idx with display text Texto; being a struct, it is copied on assignment.
    /// </summary>
    public struct CampoOrdenacao
    {
        public int idx;
        public string Texto;
    }
}
