namespace daldeVik.LabelFiles
{
    /// <summary>
    /// Etiquetas 2x1 em folha A4
    /// </summary>
    public class etiq_2x1_A4 : Etiqueta { public etiq_2x1_A4() : base(2, 1) { } }
}
