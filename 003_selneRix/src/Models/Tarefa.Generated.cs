/*
 * Holds one task record: an id, modulo with modulo_id, an ordem number, the tarefa text, and
 * several stages (aberturadt, iniciodt, conclusaodt, concluidadt, fechodt), each a nullable date
 * paired with a user string, plus a concluida flag, seccao_id, parauser, an estimated and a spent
 * time, situacao fields and an observ note. Every setter returns when the value is unchanged,
 * otherwise it stores the value and passes the property name to OnPropertyChanged. The setters
 * check nothing against each other, so the stage dates can be set in any order and in any
 * combination.
 */
using System;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Tools;
using System.Xml.Serialization;

namespace selneRix.Models
{
	[XmlRoot( "Tarefa" )]
	public class Tarefa : BaseClass
	{
		
		protected Int32 _id = 0;
		protected String _modulo = "";
		protected Int32 _modulo_id = 0;
		/// <summary>
		/// ordem is a plain Int32 defaulting to 0; nothing in this class keeps it unique or sorts
		/// by it.
		/// </summary>
		protected Int32 _ordem = 0;
		protected String _tarefa = "";
		protected DateTime? _aberturadt = null;
		protected String _aberturauser = "";
		protected DateTime? _conclusaodt = null;
		protected String _conclusaouser = "";
		protected Int32 _seccao_id = 0;
		protected String _parauser = "";
		protected DateTime? _iniciodt = null;
		protected String _iniciouser = "";
		/// <summary>
		/// concluida is independent of concluidadt and concluidauser: setting the flag to true
		/// leaves the date null, and setting the date does not change the flag, so callers must
		/// keep them in step.
		/// </summary>
		protected Boolean _concluida = false;
		protected DateTime? _concluidadt = null;
		protected String _concluidauser = "";
		protected DateTime? _fechodt = null;
		protected String _fechouser = "";
		/// <summary>
		/// tempoestimado is numeric but tempogasto is a string, so the two cannot be compared or
		/// added without parsing tempogasto.
		/// </summary>
		protected Int32 _tempoestimado = 0;
		protected String _tempogasto = "";
		protected String _situacao = "";
		protected DateTime? _situacaodt = null;
		protected String _situacaouser = "";
		protected String _observ = "";

		public Int32 id
		{
			get { return _id; }
			set
			{
				// The field is assigned before OnPropertyChanged, so a handler reading id sees the
				// new value; the literal "id" must stay equal to the property name.
				if (_id == value) return;
				_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "id" ) );
			}
		}

		public String modulo
		{
			get { return _modulo; }
			set
			{
				if (_modulo == value) return;
				_modulo = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "modulo" ) );
			}
		}

		public Int32 modulo_id
		{
			get { return _modulo_id; }
			set
			{
				if (_modulo_id == value) return;
				_modulo_id = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "modulo_id" ) );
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

		public String tarefa
		{
			get { return _tarefa; }
			set
			{
				if (_tarefa == value) return;
				_tarefa = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "tarefa" ) );
			}
		}

		public DateTime? aberturadt
		{
			get { return _aberturadt; }
			set
			{
				if (_aberturadt == value) return;
				_aberturadt = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "aberturadt" ) );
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

		public DateTime? conclusaodt
		{
			get { return _conclusaodt; }
			set
			{
				if (_conclusaodt == value) return;
				_conclusaodt = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "conclusaodt" ) );
			}
		}

		public String conclusaouser
		{
			get { return _conclusaouser; }
			set
			{
				if (_conclusaouser == value) return;
				_conclusaouser = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "conclusaouser" ) );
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

		public String parauser
		{
			get { return _parauser; }
			set
			{
				if (_parauser == value) return;
				_parauser = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "parauser" ) );
			}
		}

		public DateTime? iniciodt
		{
			get { return _iniciodt; }
			set
			{
				if (_iniciodt == value) return;
				_iniciodt = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "iniciodt" ) );
			}
		}

		public String iniciouser
		{
			get { return _iniciouser; }
			set
			{
				if (_iniciouser == value) return;
				_iniciouser = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "iniciouser" ) );
			}
		}

		public Boolean concluida
		{
			get { return _concluida; }
			set
			{
				// Assigning false to a new Tarefa raises nothing, because the default is already
				// false.
				if (_concluida == value) return;
				_concluida = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "concluida" ) );
			}
		}

		public DateTime? concluidadt
		{
			get { return _concluidadt; }
			set
			{
				if (_concluidadt == value) return;
				_concluidadt = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "concluidadt" ) );
			}
		}

		public String concluidauser
		{
			get { return _concluidauser; }
			set
			{
				if (_concluidauser == value) return;
				_concluidauser = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "concluidauser" ) );
			}
		}

		public DateTime? fechodt
		{
			get { return _fechodt; }
			set
			{
				if (_fechodt == value) return;
				_fechodt = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "fechodt" ) );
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

		public Int32 tempoestimado
		{
			get { return _tempoestimado; }
			set
			{
				if (_tempoestimado == value) return;
				_tempoestimado = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "tempoestimado" ) );
			}
		}

		public String tempogasto
		{
			get { return _tempogasto; }
			set
			{
				// String == compares characters, so setting tempogasto to identical text held in
				// another string object counts as no change.
				if (_tempogasto == value) return;
				_tempogasto = value;
				OnPropertyChanged( new PropertyChangedEventArgs( "tempogasto" ) );
			}
		}

		public String situacao
		{
			get { return _situacao; }
			set
			{
				// situacao, situacaodt and situacaouser have separate setters, so changing
				// situacao raises only "situacao" and leaves the date and user unchanged unless
				// they are set too.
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
