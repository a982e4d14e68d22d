/*
 * Holds one Situacao entry with an id, ano, tabela, alias, codigo, designacao, plural, several
 * flags, an ordem number, alertasom, a VisualSettings reference and an observ note. Identity is
 * defined by id alone through the overridden Equals and GetHashCode, so collections and
 * comparisons treat instances as the same whenever their ids match. The remaining properties share
 * the setter pattern: return on an equal value, otherwise store it and pass the property name to
 * OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Tools;
using System.Xml.Serialization;

namespace selneRix.Models
{
	[XmlRoot( "Situacao" )]
	public class Situacao : BaseClass
	{
		
		protected Int32 _id = 0;
		protected String _ano = "";
		protected String _tabela = "";
		protected String _alias = "";
		protected String _codigo = "";
		protected String _designacao = "";
		protected String _plural = "";
		protected Boolean _ativo = false;
		protected Boolean _oculto = false;
		protected Boolean _apptipo = false;
		protected Int32 _ordem = 0;
		protected String _alertasom = "";
		/// <summary>
		/// vset starts null, unlike most fields here, which start empty, false or zero.
		/// </summary>
		protected VisualSettings _vset = null;
		protected String _observ = "";
		/// <summary>
		/// Equality is by id alone: two instances with id 5 but different codigo or designacao are
		/// equal, and since id defaults to 0, any two instances whose id was never set compare
		/// equal. The is test also accepts instances of derived classes and rejects null.
		/// </summary>
		public override Boolean Equals( Object obj )
		{
			if (obj == null || !(obj is Situacao)) return false;
			return ((Situacao)obj).id == id;
		}
		
		/// <summary>
		/// Hashes the same id that Equals compares, so equal objects share a hash; because id has a
		/// public setter, changing it while the object is in a HashSet or is a Dictionary key
		/// leaves it under the old hash, and lookups then miss it.
		/// </summary>
		public override Int32 GetHashCode( )
		{
			return id.GetHashCode( );
		}

		public Int32 id
		{
			get { return _id; }
			set
			{
				if (_id == value) return;
				_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "id" ) );
			}
		}

		public String ano
		{
			get { return _ano; }
			set
			{
				if (_ano == value) return;
				_ano = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "ano" ) );
			}
		}

		public String tabela
		{
			get { return _tabela; }
			set
			{
				if (_tabela == value) return;
				_tabela = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "tabela" ) );
			}
		}

		public String alias
		{
			get { return _alias; }
			set
			{
				if (_alias == value) return;
				_alias = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "alias" ) );
			}
		}

		public String codigo
		{
			get { return _codigo; }
			set
			{
				if (_codigo == value) return;
				_codigo = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "codigo" ) );
			}
		}

		public String designacao
		{
			get { return _designacao; }
			set
			{
				if (_designacao == value) return;
				_designacao = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "designacao" ) );
			}
		}

		public String plural
		{
			get { return _plural; }
			set
			{
				if (_plural == value) return;
				_plural = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "plural" ) );
			}
		}

		public Boolean ativo
		{
			get { return _ativo; }
			set
			{
				if (_ativo == value) return;
				_ativo = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "ativo" ) );
			}
		}

		public Boolean oculto
		{
			get { return _oculto; }
			set
			{
				if (_oculto == value) return;
				_oculto = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "oculto" ) );
			}
		}

		public Boolean apptipo
		{
			get { return _apptipo; }
			set
			{
				if (_apptipo == value) return;
				_apptipo = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "apptipo" ) );
			}
		}

		public Int32 ordem
		{
			get { return _ordem; }
			set
			{
				if (_ordem == value) return;
				_ordem = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "ordem" ) );
			}
		}

		public String alertasom
		{
			get { return _alertasom; }
			set
			{
				if (_alertasom == value) return;
				_alertasom = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "alertasom" ) );
			}
		}

		public VisualSettings vset
		{
			get { return _vset; }
			set
			{
				if (_vset == value) return;
				_vset = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "vset" ) );
			}
		}

		public String observ
		{
			get { return _observ; }
			set
			{
				if (_observ == value) return;
				_observ = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "observ" ) );
			}
		}



  }
}
