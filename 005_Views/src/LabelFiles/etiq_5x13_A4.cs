namespace daldeVik.LabelFiles
{
    /// <summary>
    /// Etiquetas 5x13 em folha A4
    /// </summary>
    public class etiq_5x13_A4 : Etiqueta { public etiq_5x13_A4() : base(5, 13) { } }
}
