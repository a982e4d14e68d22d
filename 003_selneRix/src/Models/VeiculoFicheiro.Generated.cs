/*
 * Holds one file entry tied to a veiculo_id, with a nullable date and descricao, ficheiro and
 * utilizador strings. Unlike the other models it has no XmlRoot attribute, and every property is
 * XmlIgnore, so XmlSerializer writes none of these values. Each setter skips equal values,
 * otherwise it stores the value and passes the name to OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Tools;
using System.Xml.Serialization;

namespace selneRix.Models
{
	public class VeiculoFicheiro : BaseClass
	{
		
		/// <summary>
		/// The fields are private, so even a derived class must use the setters, and every change
		/// goes through the equality check and the notification.
		/// </summary>
		private Int32 _id = 0;
		private Int32 _veiculo_id = 0;
		private DateTime? _data = null;
		private String _descricao = "";
		private String _ficheiro = "";
		private String _utilizador = "";

		[XmlIgnore]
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

		[XmlIgnore]
		public Int32 veiculo_id
		{
			get { return _veiculo_id; }
			set
			{
				if (_veiculo_id == value) return;
				_veiculo_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "veiculo_id" ) );
			}
		}

		[XmlIgnore]
		public DateTime? data
		{
			get { return _data; }
			set
			{
				if (_data == value) return;
				_data = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "data" ) );
			}
		}

		[XmlIgnore]
		public String descricao
		{
			get { return _descricao; }
			set
			{
				if (_descricao == value) return;
				_descricao = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "descricao" ) );
			}
		}

		[XmlIgnore]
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

		[XmlIgnore]
		public String utilizador
		{
			get { return _utilizador; }
			set
			{
				if (_utilizador == value) return;
				_utilizador = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "utilizador" ) );
			}
		}



  }
}
