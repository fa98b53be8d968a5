using System.ComponentModel.DataAnnotations;
namespace Data.Model {
    /// <summary>
    /// Two ways to group a display, by segment or by company; each Display attribute supplies its
    /// label text.
    /// </summary>
    public enum ModoExibicao
    {
        [Display(Name = "Por segmento", Description = "Por segmento")]
        Segmento,
        [Display(Name = "Por empresa", Description = "Por empresa")]
        Empresa
    }
}
