/*
 * Holds one movement record as a set of independent properties: integer keys, two nullable dates,
 * a decimal amount and several strings, starting at zero, null or empty. Every setter follows one
 * pattern: it returns early when the new value equals the stored one, otherwise it stores the
 * value and then passes a PropertyChangedEventArgs carrying the property's name to
 * OnPropertyChanged from BaseClass. No property reads another, so they can be set in any order.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Tools;
using System.Xml.Serialization;

namespace selneRix.Models
{
	/// <summary>
	/// XmlRoot fixes the element name XmlSerializer uses when an instance is the root of a
	/// document.
	/// </summary>
	[XmlRoot( "ObraModuloMov" )]
	public class ObraModuloMov : BaseClass
	{
		
		protected Int32 _id = 0;
		protected Int32 _obra_id = 0;
		protected Int32 _seccao_id = 0;
		protected Int32 _obramod_id = 0;
		protected Int32 _obramodmovcod_id = 0;
		protected DateTime? _data = null;
		protected String _numero = "";
		protected String _desig = "";
		protected String _versao = "";
		protected DateTime? _vencdt = null;
		protected Decimal _valor = 0.0M;
		protected String _dbcr = "";
		protected String _ficheiro = "";

		public Int32 id
		{
			get { return _id; }
			set
			{
				// The equality guard means reassigning the current value, such as 0 on a fresh
				// instance, sends no notification.
				if (_id == value) return;
				_id = value;
				// The field is written before the notification, so a handler reading id already
				// sees the new value; the literal must match the property name exactly, or a
				// rename leaves it pointing at the old name.
				OnPropertyChanged( new PropertyChangedEventArgs( "id" ) );
			}
		}

		public Int32 obra_id
		{
			get { return _obra_id; }
			set
			{
				if (_obra_id == value) return;
				_obra_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "obra_id" ) );
			}
		}

		public Int32 seccao_id
		{
			get { return _seccao_id; }
			set
			{
				if (_seccao_id == value) return;
				_seccao_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "seccao_id" ) );
			}
		}

		public Int32 obramod_id
		{
			get { return _obramod_id; }
			set
			{
				if (_obramod_id == value) return;
				_obramod_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "obramod_id" ) );
			}
		}

		public Int32 obramodmovcod_id
		{
			get { return _obramodmovcod_id; }
			set
			{
				if (_obramodmovcod_id == value) return;
				_obramodmovcod_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "obramodmovcod_id" ) );
			}
		}

		public DateTime? data
		{
			get { return _data; }
			set
			{
				// For DateTime? the lifted == treats two nulls as equal, so clearing an already
				// null date is silent, while null to a value or a value to null notifies.
				if (_data == value) return;
				_data = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "data" ) );
			}
		}

		public String numero
		{
			get { return _numero; }
			set
			{
				if (_numero == value) return;
				_numero = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "numero" ) );
			}
		}

		public String desig
		{
			get { return _desig; }
			set
			{
				if (_desig == value) return;
				_desig = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "desig" ) );
			}
		}

		public String versao
		{
			get { return _versao; }
			set
			{
				if (_versao == value) return;
				_versao = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "versao" ) );
			}
		}

		public DateTime? vencdt
		{
			get { return _vencdt; }
			set
			{
				if (_vencdt == value) return;
				_vencdt = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "vencdt" ) );
			}
		}

		public Decimal valor
		{
			get { return _valor; }
			set
			{
				// Decimal equality ignores scale: 1.0M == 1.00M, so setting 1.00M over 1.0M
				// returns here and the stored value keeps scale 1.
				if (_valor == value) return;
				_valor = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "valor" ) );
			}
		}

		public String dbcr
		{
			get { return _dbcr; }
			set
			{
				if (_dbcr == value) return;
				_dbcr = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "dbcr" ) );
			}
		}

		public String ficheiro
		{
			get { return _ficheiro; }
			set
			{
				if (_ficheiro == value) return;
				_ficheiro = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "ficheiro" ) );
			}
		}



  }
}
