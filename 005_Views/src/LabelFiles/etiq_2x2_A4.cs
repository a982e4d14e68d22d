namespace daldeVik.LabelFiles
{
    /// <summary>
    /// Etiquetas 2x2 em folha A4
    /// </summary>
    public class etiq_2x2_A4 : Etiqueta { public etiq_2x2_A4() : base(2, 2) { } }
}
