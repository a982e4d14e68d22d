/*
 * Holds the link between an obra_id and a Seccao object, with a task key, an Int64 tempo, a
 * decimal valor, start and end dates, and situacao text with its date, user and reason strings.
 * Each setter returns on an equal value, otherwise it stores the value and passes the property
 * name to OnPropertyChanged from BaseClass. The properties are independent of one another, so
 * setting situacao does not touch situacaodt or situacaouser.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Tools;
using System.Xml.Serialization;

namespace selneRix.Models
{
	[XmlRoot( "ObraSeccao" )]
	public class ObraSeccao : BaseClass
	{
		
		protected Int32 _id = 0;
		protected Int32 _obra_id = 0;
		/// <summary>
		/// Unlike the scalar fields, this starts as a new Seccao rather than null, so each instance
		/// owns its own object and seccao can be read without a null check until someone assigns
		/// null.
		/// </summary>
		protected Seccao _seccao = new Seccao();
		protected Int32 _tarefa_id = 0;
		protected Int64 _tempo = 0;
		protected Decimal _valor = 0.0M;
		protected DateTime? _inicio = null;
		protected DateTime? _conclusao = null;
		protected String _situacao = "";
		protected DateTime? _situacaodt = null;
		protected String _situacaouser = "";
		protected String _situacaomot = "";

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

		public Seccao seccao
		{
			get { return _seccao; }
			set
			{
				// For a class type this == is a reference comparison unless Seccao overloads the
				// operator, so assigning a separate object with the same content still notifies,
				// and changing members inside the current object never raises "seccao".
				if (_seccao == value) return;
				_seccao = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "seccao" ) );
			}
		}

		public Int32 tarefa_id
		{
			get { return _tarefa_id; }
			set
			{
				if (_tarefa_id == value) return;
				_tarefa_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "tarefa_id" ) );
			}
		}

		public Int64 tempo
		{
			get { return _tempo; }
			set
			{
				if (_tempo == value) return;
				_tempo = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "tempo" ) );
			}
		}

		public Decimal valor
		{
			get { return _valor; }
			set
			{
				if (_valor == value) return;
				_valor = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "valor" ) );
			}
		}

		public DateTime? inicio
		{
			get { return _inicio; }
			set
			{
				if (_inicio == value) return;
				_inicio = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "inicio" ) );
			}
		}

		public DateTime? conclusao
		{
			get { return _conclusao; }
			set
			{
				if (_conclusao == value) return;
				_conclusao = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "conclusao" ) );
			}
		}

		public String situacao
		{
			get { return _situacao; }
			set
			{
				// String == compares characters ordinally, so "A" over "a" notifies, while a
				// different string object holding the same text counts as no change.
				if (_situacao == value) return;
				_situacao = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "situacao" ) );
			}
		}

		public DateTime? situacaodt
		{
			get { return _situacaodt; }
			set
			{
				if (_situacaodt == value) return;
				_situacaodt = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "situacaodt" ) );
			}
		}

		public String situacaouser
		{
			get { return _situacaouser; }
			set
			{
				if (_situacaouser == value) return;
				_situacaouser = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "situacaouser" ) );
			}
		}

		public String situacaomot
		{
			get { return _situacaomot; }
			set
			{
				if (_situacaomot == value) return;
				_situacaomot = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "situacaomot" ) );
			}
		}



  }
}
