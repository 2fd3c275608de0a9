/*
 * Holds the result of one comparison of línea base beneficiaries against SIM: integer counters
 * plus DataTables that CALMEVIAOperacionesBen_SIMvsLBDAO.ComparaBen_SIMvsLB fills through the
 * public properties while it walks the input rows. Each input row is counted in exactly one result
 * table, chosen by the first of four search types that finds it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace JalmeRen
{
    [Serializable]
    public class CALMEVIAOperacionesBen_SIMvsLB
    {
        /// <summary>
        /// Overwritten with the input row count on each comparison, while every other counter is
        /// only incremented, so reusing one instance for two runs mixes totals. On a fresh instance
        /// it equals TotalConciliados + Totalbenencontrados + TotalbenencontradosN +
        /// TotalbenNoencontradosN, e.g. 10 rows = 6 + 2 + 1 + 1.
        /// </summary>
        private int _TotalbenLB = 0;
        private int _Totalbenencontrados = 0;
        private int _TotalbenNoencontrados = 0;
        /// <summary>
        /// Counts rows missed by search types 0, 1 and 2. It is incremented before type 3 is tried,
        /// so it equals TotalbenencontradosNomAPe + TotalbenNoencontradosNomAPe.
        /// </summary>
        private int _TotalbenNoencontradosN = 0;
        private int _TotalbenencontradosN = 0;
        private int _TotalbenencontradosNomAPe = 0;
        /// <summary>
        /// Incremented at the same point as TotalbenNoencontrados, so on a fresh instance the two
        /// are equal and match the row count of DTTotalbenNoencontrados.
        /// </summary>
        private int _TotalbenNoencontradosNomAPe = 0;
        private int _TotalConciliados = 0;
        /// <summary>
        /// The DataTable fields are assigned only inside the comparison loop, so on a new instance
        /// they stay null when the input has no rows.
        /// </summary>
        private DataTable _DTBenEncontradosNTdoc;
        private DataTable _DTBenEncontradosNdoc;
        private DataTable _DTTotalbenencontradosNomAPe;
        private DataTable _DTTotalbenNoencontrados;
        private DataTable _DTTotalConciliados;

        public int TotalbenLB
        {
            get { return _TotalbenLB; }
            set { _TotalbenLB = value; }
        }
        public int Totalbenencontrados
        {
            get { return _Totalbenencontrados; }
            set { _Totalbenencontrados = value; }
        }
        public int TotalbenNoencontrados
        {
            get { return _TotalbenNoencontrados; }
            set { _TotalbenNoencontrados = value; }
        }
        public DataTable DTBenEncontradosNTdoc
        {
            get { return _DTBenEncontradosNTdoc; }
            set { _DTBenEncontradosNTdoc = value; }
        }

        public int TotalbenNoencontradosN
        {
            get { return _TotalbenNoencontradosN; }
            set { _TotalbenNoencontradosN = value; }
        }

        public int TotalbenencontradosN
        {
            get { return _TotalbenencontradosN; }
            set { _TotalbenencontradosN = value; }
        }
        public DataTable DTBenEncontradosNdoc
        {
            get { return _DTBenEncontradosNdoc; }
            set { _DTBenEncontradosNdoc = value; }
        }
        public int TotalbenencontradosNomAPe
        {
            get { return _TotalbenencontradosNomAPe; }
            set { _TotalbenencontradosNomAPe = value; }
        }

        public int TotalbenNoencontradosNomAPe
        {
            get { return _TotalbenNoencontradosNomAPe; }
            set { _TotalbenNoencontradosNomAPe = value; }
        }
        public DataTable DTTotalbenencontradosNomAPe
        {
            get { return _DTTotalbenencontradosNomAPe; }
            set { _DTTotalbenencontradosNomAPe = value; }
        }

        public DataTable DTTotalbenNoencontrados
        {
            get { return _DTTotalbenNoencontrados; }
            set { _DTTotalbenNoencontrados = value; }
        }

        public int TotalConciliados
        {
            get { return _TotalConciliados; }
            set { _TotalConciliados = value; }
        }
        public DataTable DTTotalConciliados
        {
            get { return _DTTotalConciliados; }
            set { _DTTotalConciliados = value; }
        }
    }
}
