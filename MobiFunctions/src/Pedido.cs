/*
 * An order collected on the handheld device, kept serializable so it can be written to and read
 * from a file. The constructor gives the text, the amounts and both lists non-null starting
 * values, and Total is worked out from them on every read.
 */
using System;
using System.Collections.Generic;
using Draberix.Class;

namespace MobiFunctions
{
    /// <summary>
    /// O pedido do coletor, gravado num arquivo por pedido.
    /// </summary>
    [Serializable]
    public class Pedido
    {
        /// <summary>
        /// The public properties just wrap these fields, so binary serialization (which uses
        /// fields) and XML (which uses public read-write properties) carry the same data.
        /// </summary>
        private int _Key;
        private int _CodVendedor;
        private int _CodCli;
        private string _ObsGeral;
        private DecimalType _Desconto;
        private DecimalType _Acrescimo;
        private List<PedidoItem> _Itens;
        private List<PedidoForma> _Formas;
        private DateTime _DhEmissao;

        /// <summary>
        /// Total reads Itens, Acrescimo and Desconto, so any of them being set to null later makes
        /// Total throw. DhEmissao stays at DateTime.MinValue until it is set.
        /// </summary>
        public Pedido()
        {
            this.ObsGeral = "";
            this.Desconto = new DecimalType();
            this.Acrescimo = new DecimalType();
            this.Itens = new List<PedidoItem>();
            this.Formas = new List<PedidoForma>();
        }

        public int Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        public int CodVendedor
        {
            get { return _CodVendedor; }
            set { _CodVendedor = value; }
        }

        public int CodCli
        {
            get { return _CodCli; }
            set { _CodCli = value; }
        }

        public string ObsGeral
        {
            get { return _ObsGeral; }
            set { _ObsGeral = value; }
        }

        public DecimalType Desconto
        {
            get { return _Desconto; }
            set { _Desconto = value; }
        }

        public DecimalType Acrescimo
        {
            get { return _Acrescimo; }
            set { _Acrescimo = value; }
        }

        public List<PedidoItem> Itens
        {
            get { return _Itens; }
            set { _Itens = value; }
        }

        public List<PedidoForma> Formas
        {
            get { return _Formas; }
            set { _Formas = value; }
        }

        public DateTime DhEmissao
        {
            get { return _DhEmissao; }
            set { _DhEmissao = value; }
        }

        /// <summary>
        /// Total is get-only, so the XML form leaves it out and it is recomputed after loading.
        /// </summary>
        public decimal Total
        {
            get
            {
                decimal total = 0;
                foreach (PedidoItem item in Itens)
                    total += item.TotalItem;
                // For example, items of 10 and 5.50 with Acrescimo 2 and Desconto 1 give 15.50 + 2
                // - 1 = 16.50. The result can be negative if the discount exceeds the rest.
                return total + Acrescimo.Value - Desconto.Value;
            }
        }
    }

    [Serializable]
    public class Configuracoes
    {
    }
}
