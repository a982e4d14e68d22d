namespace daldeVik.LabelFiles
{
    /// <summary>
    /// Etiquetas 4x8 em folha A4
    /// </summary>
    public class etiq_4x8_A4 : Etiqueta { public etiq_4x8_A4() : base(4, 8) { } }
}
