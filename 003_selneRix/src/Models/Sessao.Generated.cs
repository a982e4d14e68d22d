/*
 * Holds one Sessao record: an id, origem with origem_id, posto_id, an abertura and a fecho
 * timestamp each paired with a user string, and an exclusivo flag. Each setter returns on an equal
 * value, otherwise it stores the value and passes the property name to OnPropertyChanged. The
 * setters do not check the fields against one another, so fecho can be set while abertura is still
 * null, and in any order.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Tools;
using System.Xml.Serialization;

namespace selneRix.Models
{
	[XmlRoot( "Sessao" )]
	public class Sessao : BaseClass
	{
		
		protected Int32 _id = 0;
		protected String _origem = "";
		protected Int32 _origem_id = 0;
		protected Int32 _posto_id = 0;
		/// <summary>
		/// abertura and fecho stay null until set; the lifted == in their setters treats null over
		/// null as no change.
		/// </summary>
		protected DateTime? _abertura = null;
		protected String _aberturauser = "";
		/// <summary>
		/// exclusivo defaults to false, so a new Sessao is non-exclusive until it is set to true.
		/// </summary>
		protected Boolean _exclusivo = false;
		protected DateTime? _fecho = null;
		protected String _fechouser = "";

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

		public String origem
		{
			get { return _origem; }
			set
			{
				// String == compares text, so assigning the same characters from another string
				// object sends no notification, while any change in case does.
				if (_origem == value) return;
				_origem = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "origem" ) );
			}
		}

		public Int32 origem_id
		{
			get { return _origem_id; }
			set
			{
				if (_origem_id == value) return;
				_origem_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "origem_id" ) );
			}
		}

		public Int32 posto_id
		{
			get { return _posto_id; }
			set
			{
				if (_posto_id == value) return;
				_posto_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "posto_id" ) );
			}
		}

		public DateTime? abertura
		{
			get { return _abertura; }
			set
			{
				if (_abertura == value) return;
				_abertura = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "abertura" ) );
			}
		}

		public String aberturauser
		{
			get { return _aberturauser; }
			set
			{
				if (_aberturauser == value) return;
				_aberturauser = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "aberturauser" ) );
			}
		}

		public Boolean exclusivo
		{
			get { return _exclusivo; }
			set
			{
				if (_exclusivo == value) return;
				_exclusivo = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "exclusivo" ) );
			}
		}

		public DateTime? fecho
		{
			get { return _fecho; }
			set
			{
				if (_fecho == value) return;
				_fecho = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "fecho" ) );
			}
		}

		public String fechouser
		{
			get { return _fechouser; }
			set
			{
				if (_fechouser == value) return;
				_fechouser = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "fechouser" ) );
			}
		}



  }
}
