/*
 * Defines four XML-serializable record classes, each deriving from BaseClass and exposing public
 * properties over protected or private backing fields. Every setter compares the incoming value
 * with the stored one and returns early when they are equal. Otherwise it stores the value and
 * calls the inherited OnPropertyChanged with the property's name, so a notification goes out only
 * on a real change. The XmlRoot attributes name the root element XmlSerializer writes when one of
 * these types is serialized on its own, and the public read/write properties become its child
 * elements. Of the four, only Veiculo overrides Equals and GetHashCode.
 */
using System;
using System.Xml;
using System.Xml.Serialization; // needed to XML serialization XmlRoot
using System.ComponentModel;
using symeNex;
using symeNex.Models;

namespace selneRix.Models
{
	/// <summary>
	/// When a Veiculo is the root object, XmlSerializer writes it as a Veiculo element; as a member
	/// of another object, the element name comes from that member instead.
	/// </summary>
	[XmlRoot("Veiculo")]
	public class Veiculo : BaseClass
	{
		/// <summary>
		/// String backing fields start as empty strings, so a new Veiculo reports "" rather than
		/// null until a caller assigns null explicitly.
		/// </summary>
		protected string _matricula = "";
		/// <summary>
		/// Nullable dates stay null until set. The setters' == on DateTime? treats two nulls as
		/// equal and a null against a value as unequal, so clearing an already empty date raises no
		/// notification.
		/// </summary>
		protected DateTime? _matriculadt;
		protected DateTime? _matriculapridt;
		protected string _marca = "";
		protected string _modelo = "";
		protected string _motor = "";
		/// <summary>
		/// Int fields default to 0, so an unset value and a stored 0 look the same, and assigning 0
		/// to a new object raises nothing.
		/// </summary>
		protected int _cilindrada;
		protected string _combustivel = "";
		protected string _caixa = "";
		protected string _quadro = "";
		protected int _lugares;
		protected string _tipo = "";
		protected string _categoria = "";
		protected string _cor = "";
		protected string _cororiginal = "";
		protected string _pneusfrt = "";
		protected string _pneusret = "";
		protected int _proprietario_id;
		protected string _proprietario = "";
		protected string _observ = "";
		protected int _entidade_id;
		protected string _entidade = "";
		protected string _matriculapais = "";
        protected int _id;
        protected DateTime? _matriculaactdt;



        /// <summary>
        /// Two instances match only when both id and matricula are equal. matricula is compared
        /// with string ==, which is ordinal and case-sensitive, so "AB-12-CD" and "ab-12-cd"
        /// differ. A subclass instance passes the is check and is compared on these same two
        /// members.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Veiculo)) return false;
            return ((Veiculo)obj).id == id && ((Veiculo)obj).matricula == this.matricula;
        }

        /// <summary>
        /// Hashing on id alone stays consistent with Equals, because any two equal vehicles share
        /// an id; vehicles with the same id but different matricula only share a hash. Since id has
        /// a public setter, changing it after the object is stored in a hash-based collection
        /// leaves the object filed under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public int id
		{ get { return _id;}

				set
				{
						// Returning before the assignment keeps OnPropertyChanged from firing when
						// the same value is written again; every setter in the file uses this
						// compare, assign, notify order.
						if (_id == value)
							 return;

						// The field is assigned before the notification, so anything reacting to
						// OnPropertyChanged reads the new value through the getter.
						_id = value;
						// This literal is the only link between the notification and the property.
						// A renamed property whose string is not updated notifies under a name
						// that no longer exists.
						OnPropertyChanged(new PropertyChangedEventArgs("id" ));
				}
    }

		 public string matricula
		 { get { return _matricula;}

				 set
				 {
						 // String == compares contents, so assigning an equal string held in a
						 // different instance is still treated as no change, while null and ""
						 // count as different.
						 if (_matricula == value)
								return;

						 _matricula = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("matricula" ));
				 }
		 }

		 public DateTime? matriculadt
		 { get { return _matriculadt;}

				 set
				 {
						 if (_matriculadt == value)
								return;

						 _matriculadt = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("matriculadt" ));
				 }
		 }

		 public DateTime? matriculapridt
		 { get { return _matriculapridt;}

				 set
				 {
						 if (_matriculapridt == value)
								return;

						 _matriculapridt = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("matriculapridt" ));
				 }
		 }

		 public string marca
		 { get { return _marca;}

				 set
				 {
						 if (_marca == value)
								return;

						 _marca = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("marca" ));
				 }
		 }

		 public string modelo
		 { get { return _modelo;}

				 set
				 {
						 if (_modelo == value)
								return;

						 _modelo = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("modelo" ));
				 }
		 }

		 public string motor
		 { get { return _motor;}

				 set
				 {
						 if (_motor == value)
								return;

						 _motor = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("motor" ));
				 }
		 }

		 /// <summary>
		 /// cilindrada is an int with no range check; negative values are stored and notified like
		 /// any other.
		 /// </summary>
		 public int cilindrada
		 { get { return _cilindrada;}

				 set
				 {
						 if (_cilindrada == value)
								return;

						 _cilindrada = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("cilindrada" ));
				 }
		 }

		 public string combustivel
		 { get { return _combustivel;}

				 set
				 {
						 if (_combustivel == value)
								return;

						 _combustivel = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("combustivel" ));
				 }
		 }

		 public string caixa
		 { get { return _caixa;}

				 set
				 {
						 if (_caixa == value)
								return;

						 _caixa = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("caixa" ));
				 }
		 }

		 public string quadro
		 { get { return _quadro;}

				 set
				 {
						 if (_quadro == value)
								return;

						 _quadro = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("quadro" ));
				 }
		 }

		 public int lugares
		 { get { return _lugares;}

				 set
				 {
						 if (_lugares == value)
								return;

						 _lugares = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("lugares" ));
				 }
		 }

		 public string tipo
		 { get { return _tipo;}

				 set
				 {
						 if (_tipo == value)
								return;

						 _tipo = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("tipo" ));
				 }
		 }

		 public string categoria
		 { get { return _categoria;}

				 set
				 {
						 if (_categoria == value)
								return;

						 _categoria = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("categoria" ));
				 }
		 }

		 public string cor
		 { get { return _cor;}

				 set
				 {
						 if (_cor == value)
								return;

						 _cor = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("cor" ));
				 }
		 }

		 public string cororiginal
		 { get { return _cororiginal;}

				 set
				 {
						 if (_cororiginal == value)
								return;

						 _cororiginal = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("cororiginal" ));
				 }
		 }

		 public string pneusfrt
		 { get { return _pneusfrt;}

				 set
				 {
						 if (_pneusfrt == value)
								return;

						 _pneusfrt = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("pneusfrt" ));
				 }
		 }

		 public string pneusret
		 { get { return _pneusret;}

				 set
				 {
						 if (_pneusret == value)
								return;

						 _pneusret = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("pneusret" ));
				 }
		 }

		 /// <summary>
		 /// proprietario_id and proprietario are held separately, and nothing here keeps them in
		 /// step; setting one raises a notification for that one only.
		 /// </summary>
		 public int proprietario_id
		 { get { return _proprietario_id;}

				 set
				 {
						 if (_proprietario_id == value)
								return;

						 _proprietario_id = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("proprietario_id" ));
				 }
		 }

		 public string proprietario
		 { get { return _proprietario;}

				 set
				 {
						 if (_proprietario == value)
								return;

						 _proprietario = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("proprietario" ));
				 }
		 }

		 public string observ
		 { get { return _observ;}

				 set
				 {
						 if (_observ == value)
								return;

						 _observ = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("observ" ));
				 }
		 }

		 /// <summary>
		 /// entidade_id and entidade follow the same pattern: two independent fields, each with its
		 /// own notification.
		 /// </summary>
		 public int entidade_id
		 { get { return _entidade_id;}

				 set
				 {
						 if (_entidade_id == value)
								return;

						 _entidade_id = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("entidade_id" ));
				 }
		 }

		 public string entidade
		 { get { return _entidade;}

				 set
				 {
						 if (_entidade == value)
								return;

						 _entidade = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("entidade" ));
				 }
		 }

		 public string matriculapais
		 { get { return _matriculapais;}

				 set
				 {
						 if (_matriculapais == value)
								return;

						 _matriculapais = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("matriculapais" ));
				 }
        }

        /// <summary>
        /// This property uses the same guard as the other dates; a change from null to a date, or
        /// from one date to another, notifies once.
        /// </summary>
        public DateTime? matriculaactdt
        {
            get { return _matriculaactdt; }

            set
            {
                if (_matriculaactdt == value)
                    return;

                _matriculaactdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("matriculaactdt"));
            }
        }



    }

	/// <summary>
	/// Tipo declares no Equals or GetHashCode of its own, so comparisons use whatever BaseClass or
	/// object provides.
	/// </summary>
	[XmlRoot("Tipo")]
	public class Tipo : BaseClass
	{
		/// <summary>
		/// ano is stored as a string, not a number, so the setter's comparison is textual; "2020"
		/// and "02020" count as different values.
		/// </summary>
		protected string _ano = "";
		protected string _tabela = "";
		protected string _alias = "";
		protected string _codigo = "";
		protected string _designacao = "";
		protected string _plural = "";
		protected int _id;
		/// <summary>
		/// The bool flags default to false, so a new Tipo starts with ativo, oculto and apptipo all
		/// off, and setting any of them to false raises nothing.
		/// </summary>
		protected bool _ativo;
		protected bool _oculto;
		protected bool _apptipo;
		/// <summary>
		/// ordem is an int defaulting to 0; nothing here checks it against other Tipo instances.
		/// </summary>
		protected int _ordem;
		protected string _alertasom = "";
		protected string _vset = "";
		protected string _observ = "";

		public int id
		{ get { return _id;}

				set
				{
						if (_id == value)
							 return;

						_id = value;
						OnPropertyChanged(new PropertyChangedEventArgs("id" ));
				}
    }

		 public string ano
		 { get { return _ano;}

				 set
				 {
						 if (_ano == value)
								return;

						 _ano = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("ano" ));
				 }
		 }

		 public string tabela
		 { get { return _tabela;}

				 set
				 {
						 if (_tabela == value)
								return;

						 _tabela = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("tabela" ));
				 }
		 }

		 public string alias
		 { get { return _alias;}

				 set
				 {
						 if (_alias == value)
								return;

						 _alias = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("alias" ));
				 }
		 }

		 public string codigo
		 { get { return _codigo;}

				 set
				 {
						 if (_codigo == value)
								return;

						 _codigo = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("codigo" ));
				 }
		 }

		 public string designacao
		 { get { return _designacao;}

				 set
				 {
						 if (_designacao == value)
								return;

						 _designacao = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("designacao" ));
				 }
		 }

		 public string plural
		 { get { return _plural;}

				 set
				 {
						 if (_plural == value)
								return;

						 _plural = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("plural" ));
				 }
		 }

		 public bool ativo
		 { get { return _ativo;}

				 set
				 {
						 if (_ativo == value)
								return;

						 _ativo = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("ativo" ));
				 }
		 }

		 public bool oculto
		 { get { return _oculto;}

				 set
				 {
						 if (_oculto == value)
								return;

						 _oculto = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("oculto" ));
				 }
		 }

		 public bool apptipo
		 { get { return _apptipo;}

				 set
				 {
						 if (_apptipo == value)
								return;

						 _apptipo = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("apptipo" ));
				 }
		 }

		 public int ordem
		 { get { return _ordem;}

				 set
				 {
						 if (_ordem == value)
								return;

						 _ordem = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("ordem" ));
				 }
		 }

		 public string alertasom
		 { get { return _alertasom;}

				 set
				 {
						 if (_alertasom == value)
								return;

						 _alertasom = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("alertasom" ));
				 }
		 }

		 public string vset
		 { get { return _vset;}

				 set
				 {
						 if (_vset == value)
								return;

						 _vset = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("vset" ));
				 }
		 }

		 public string observ
		 { get { return _observ;}

				 set
				 {
						 if (_observ == value)
								return;

						 _observ = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("observ" ));
				 }
		 }
	}

	/// <summary>
	/// Utilizador declares no id property of its own; its two int links default to 0 until
	/// assigned.
	/// </summary>
	[XmlRoot("Utilizador")]
	public class Utilizador : BaseClass
	{
		protected string _login = "";
		protected string _password = "";
		protected int _entidade_id;
		protected int _perfil_id;

		public int entidade_id
		{ get { return _entidade_id;}

				set
				{
						if (_entidade_id == value)
							 return;

						_entidade_id = value;
						OnPropertyChanged(new PropertyChangedEventArgs("entidade_id" ));
				}
    }

		 public int perfil_id
		 { get { return _perfil_id;}

				 set
				 {
						 if (_perfil_id == value)
								return;

						 _perfil_id = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("perfil_id" ));
				 }
		 }

		 public string login
		 { get { return _login;}

				 set
				 {
						 if (_login == value)
								return;

						 _login = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("login" ));
				 }
		 }

		 /// <summary>
		 /// Like every other public read/write property here, password is included when
		 /// XmlSerializer writes a Utilizador.
		 /// </summary>
		 public string password
		 { get { return _password;}

				 set
				 {
						 if (_password == value)
								return;

						 _password = value;
						 OnPropertyChanged(new PropertyChangedEventArgs("password" ));
				 }
		 }
	}

    #region caixa -------------------------------------------------------------
    /// <summary>
    /// CaixaMovimento names its backing fields with a trailing underscore rather than a leading
    /// one; the setter pattern is otherwise the same.
    /// </summary>
    [XmlRoot("CaixaMovimento")]
    public class CaixaMovimento : BaseClass
    {
        protected int id_;
        protected DateTime? data_;
        protected string origem_ = "";
        protected int origem_id_;
        protected int cxsessao_id_;
        protected int turno_id_;
        protected string tipo_ = "";
        protected string descricao_ = "";
        /// <summary>
        /// The decimal starts at 0.0m.
        /// </summary>
        protected decimal valor_ = 0.0m;
        /// <summary>
        /// sinal_ is private, unlike the other fields, so subclasses can change it only through the
        /// sinal property and always raise its notification.
        /// </summary>
        private int sinal_;
        protected string utilizador_ = "";

        public int id
        {
            get { return id_; }

            set
            {
                if (id_ == value)
                    return;

                id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        public DateTime? data
        {
            get { return data_; }

            set
            {
                if (data_ == value)
                    return;

                data_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("data"));
            }
        }

        public string origem
        {
            get { return origem_; }

            set
            {
                if (origem_ == value)
                    return;

                origem_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("origem"));
            }
        }

        public int origem_id
        {
            get { return origem_id_; }

            set
            {
                if (origem_id_ == value)
                    return;

                origem_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("origem_id"));
            }
        }

        public int cxsessao_id
        {
            get { return cxsessao_id_; }

            set
            {
                if (cxsessao_id_ == value)
                    return;

                cxsessao_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cxsessao_id"));
            }
        }

        public int turno_id
        {
            get { return turno_id_; }

            set
            {
                if (turno_id_ == value)
                    return;

                turno_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("turno_id"));
            }
        }

        public string tipo
        {
            get { return tipo_; }

            set
            {
                if (tipo_ == value)
                    return;

                tipo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("tipo"));
            }
        }

        public string descricao
        {
            get { return descricao_; }

            set
            {
                if (descricao_ == value)
                    return;

                descricao_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("descricao"));
            }
        }

        public decimal valor
        {
            get { return valor_; }

            set
            {
                // Decimal == compares numeric value and ignores scale. With 1.0m stored, assigning
                // 1.00m is treated as no change, so the stored value keeps its scale of 1.0m.
                if (valor_ == value)
                    return;

                valor_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("valor"));
            }
        }

        /// <summary>
        /// No range is enforced on sinal; any int is stored, and nothing in this class combines it
        /// with valor.
        /// </summary>
        public int sinal
        {
            get { return sinal_; }

            set
            {
                if (sinal_ == value)
                    return;

                sinal_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sinal"));
            }
        }

        /// <summary>
        /// utilizador is stored as a plain string, not as a Utilizador reference or id, so nothing
        /// ties it to a Utilizador record.
        /// </summary>
        public string utilizador
        {
            get { return utilizador_; }

            set
            {
                if (utilizador_ == value)
                    return;

                utilizador_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("utilizador"));
            }
        }



    }

    #endregion
}
