namespace daldeVik.LabelFiles
{
    /// <summary>
    /// Etiquetas 3x8 em folha A4 (1082E1), sem logótipo
    /// </summary>
    public class etiq_3x8_A4_1082E1 : Etiqueta { public etiq_3x8_A4_1082E1() : base(3, 8, logo_: false) { } }
}
