/*
 * Holds a profile with an id, a nome and an apptipo flag; each setter skips equal values and
 * otherwise stores the value and passes its name to OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Tools;
using System.Xml.Serialization;

namespace selneRix.Models
{
	[XmlRoot( "Perfil" )]
	public class Perfil : BaseClass
	{
		
		protected Int32 _id = 0;
		protected String _nome = "";
		protected Boolean _apptipo = false;
		public Perfil( ) { }
		/// <summary>
		/// Assigns through the properties rather than the fields, so each argument that differs
		/// from its default goes through OnPropertyChanged; Perfil(0, "", false) raises none.
		/// </summary>
		public Perfil( Int32 id_, String nome_, Boolean apptipo_ )
		{
			id = id_;
			nome = nome_;
			apptipo = apptipo_;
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

		public String nome
		{
			get { return _nome; }
			set
			{
				if (_nome == value) return;
				_nome = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "nome" ) );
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



  }
}
