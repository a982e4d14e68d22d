/*
 * One 40 x 25 mm label per page, no margins, with Logo.
 */
namespace daldeVik.LabelFiles
{
    public class etiq_40x25_R : Etiqueta { public etiq_40x25_R() : base(1, 1, 40, 25, 0) { } }
}
