/*
 * Holds an id, a sala string, an isbalcao flag, two nullable dates and two VisualSettings
 * references, all starting at zero, empty, false or null. Every property is marked XmlIgnore, so
 * XmlSerializer writes none of them under the Sala root element. Each setter returns on an equal
 * value, otherwise it stores the value and passes the property name to OnPropertyChanged. The
 * backing fields are private, so a derived class can only change state through the setters, and
 * every change therefore goes through the equality check and the notification.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Tools;
using System.Xml.Serialization;

namespace selneRix.Models
{
	[XmlRoot( "Sala" )]
	public class Sala : BaseClass
	{
		
		private Int32 id_ = 0;
		private String sala_ = "";
		private Boolean isbalcao_ = false;
		private DateTime? abertadt_ = null;
		private DateTime? fechodt_ = null;
		/// <summary>
		/// Both VisualSettings fields start null, so readers of vset and mesasvset must handle null
		/// until something assigns them.
		/// </summary>
		private VisualSettings vset_ = null;
		private VisualSettings mesasvset_ = null;

		[XmlIgnore]
		public Int32 id
		{
			get { return id_; }
			set
			{
				if (id_ == value) return;
				id_ = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "id" ) );
			}
		}

		[XmlIgnore]
		public String sala
		{
			get { return sala_; }
			set
			{
				if (sala_ == value) return;
				sala_ = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "sala" ) );
			}
		}

		[XmlIgnore]
		public Boolean isbalcao
		{
			get { return isbalcao_; }
			set
			{
				if (isbalcao_ == value) return;
				isbalcao_ = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "isbalcao" ) );
			}
		}

		[XmlIgnore]
		public DateTime? abertadt
		{
			get { return abertadt_; }
			set
			{
				if (abertadt_ == value) return;
				abertadt_ = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "abertadt" ) );
			}
		}

		[XmlIgnore]
		public DateTime? fechodt
		{
			get { return fechodt_; }
			set
			{
				if (fechodt_ == value) return;
				fechodt_ = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "fechodt" ) );
			}
		}

		[XmlIgnore]
		public VisualSettings vset
		{
			get { return vset_; }
			set
			{
				if (vset_ == value) return;
				vset_ = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "vset" ) );
			}
		}

		[XmlIgnore]
		public VisualSettings mesasvset
		{
			get { return mesasvset_; }
			set
			{
				if (mesasvset_ == value) return;
				mesasvset_ = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "mesasvset" ) );
			}
		}



  }
}
