/// <summary>
/// Lista dos tipos de ficheiros que podem ser criados atráves do procedimento sp_Ficheitos_Grava
/// </summary>
namespace symeNex.Enumerators
{
    /// <summary>
    /// Members 0 to 24 are numbered without gaps; add new kinds after TMSCP from 25 upward so
    /// existing numbers keep their meaning.
    /// </summary>
    public enum FicheiroTextoTipo
    { 
        /// <summary>
        /// Ficheiro ZIP criado pelo programa para ser usado no InforZIP, no caso do cliente ter o regime de IVA de cunho Caixa
        /// </summary>
        InforZIP_CQ =0,
        /// <summary>
        /// Ficheiro ZIP criado pelo programa para ser usado no InforZIP, no caso do cliente ter o regime de IVA de cunho Caixa
        /// </summary>
        InforZIP_CAQAD=1,
        /// <summary>
        /// Ficheiro ZIP criado pelo programa para ser usado no InforZIP, no caso do cliente ter o regime de IVA de cunho Caixa
        /// </summary>
        InforZIP_CAQADDPUT=2,
        /// <summary>
        /// Ficheiro ZIP criado pelo programa para ser usado no InforZIP, no caso do cliente ter o regime de IVA de Competência
        /// </summary>
        InforZIP_DCAAQ=3,
        /// <summary>
        /// Ficheiro ZIP criado pelo programa para ser usado no InforZIP, no caso do cliente ter o regime de IVA de Competência
        /// </summary>
        InforZIP_DCADTUAQCV=4,
        /// <summary>
        /// Ficheiro ZIP criado pelo programa para ser usado no InforZIP, no caso do cliente ter o regime de IVA de Competência
        /// </summary>
        InforZIP_DABDTUAQCVI=5,
        /// <summary>
        /// Ficheiro ZIP criado pelo programa para ser usado no InforZIP
        /// </summary>
        InforZIP_DCBDAQ=6,
        /// <summary>
        /// Ficheiro TXT criado pelo programa para ser usado nos programas ACTran da AutoTrad
        /// </summary>
        Inventario_AT = 7,
        /// <summary>
        /// Ficheiro TXT criado pelo programa para ser usado nos programas ACTran da AutoTrad, com valorizações
        /// </summary>
        ivt_AT_PS = 8,
        /// <summary>
        /// Ficheiro XML com todos os dados
        /// </summary>
        XML = 9,
        /// <summary>
        /// Ficheiro TXT com estrutudas próprias para o Importar do  Etiquetadata
        /// </summary>
        Eticadata_IMP = 10,
        /// <summary>
        /// Ficheiro TXT com estrutudas próprias para o Etiquetadata
        /// </summary>
        Eticadata_CriaArtigos = 11,
        /// <summary>
        /// Ficheiro TXT com estruturas próprias para o Etiquetadata
        /// </summary>
        Eticadata_Etiquetas = 12,
        Eticadata_Encomendas = 13,
        /// <summary>
        /// Opção não definida
        /// </summary>
        Desconhecido = 14,
        BalanceData = 15,
        PrecosPVP4 = 16,
        ArtigosText = 17,
        Excel = 18,
        PDTCJ4100SOAPIvtMov = 19,
        PDTCJ4100CEIvtMov = 20,
        /// <summary>
        /// PDTCJ4100CEIvtMov_1 is a separate kind (21), not an alias of PDTCJ4100CEIvtMov (20); the
        /// same holds for ucs_1.
        /// </summary>
        PDTCJ4100CEIvtMov_1 = 21,
        ucs = 22,
        ucs_1 = 23,
        TMSCP = 24,
        /// <summary>
        /// These are aliases, not new kinds: ivt_AT_P is 7 like Inventario_AT, and NA and
        /// Indefinido are 14 like Desconhecido. ToString on 7 or 14 may give either name, so
        /// compare values, not names.
        /// </summary>
        ivt_AT_P = Inventario_AT,
        NA = Desconhecido,
        Indefinido = Desconhecido
    }
}
