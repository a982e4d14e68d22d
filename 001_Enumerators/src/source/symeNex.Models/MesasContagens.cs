/*
 * Keeps four independent counts with no change notification and derives two totals from them on
 * every read, storing neither. total adds all four counts, and totaldisponiveis adds only livres
 * and reservadas. For example, livres 3, ocupadas 2, reservadas 1 and inativas 4 give a total of
 * 10 and totaldisponiveis of 4.
 */
using symeNex.Helpers;

namespace symeNex.Models
{
    public class MesasContagens
    {
        /// <summary>
        /// valores privados
        /// </summary>
        private int livres_ = 0;
        private int ocupadas_ = 0;
        private int reservadas_ = 0;
        private int inativas_ = 0;

        public int livres
        {
            get
            {
                return livres_;
            }
            set
            {
                if (livres_ == value)
                    return;
                livres_ = value;
            }
        }

        public int ocupadas
        {
            get
            {
                return ocupadas_;
            }
            set
            {
                if (ocupadas_ == value)
                    return;
                ocupadas_ = value;
            }
        }

        public int reservadas
        {
            get
            {
                return reservadas_;
            }
            set
            {
                if (reservadas_ == value)
                    return;
                reservadas_ = value;
            }
        }

        public int inativas
        {
            get
            {
                return inativas_;
            }
            set
            {
                if (inativas_ == value)
                    return;
                inativas_ = value;
            }
        }

        /// <summary>
        /// The counts are not range-checked, so a negative count lowers both totals.
        /// </summary>
        public int total
        {
            get
            {
                return livres + ocupadas + reservadas + inativas;
            }
        }

        public int totaldisponiveis
        {
            get
            {
                return livres + reservadas;
            }
        }
    }
}
