using System.ComponentModel.DataAnnotations;
namespace Data.Model {
    /// <summary>
    /// The values are set explicitly and are not consecutive, so an integer converts to a named
    /// member only for 0, 7, 14 or 15.
    /// </summary>
    public enum TipoBlock
    {
        [Display(Name = "Uma vez", Description = "Uma vez")]
        UmaVez = 0,  // 0
        [Display(Name = "Semanal", Description = "Semanal")]
        Semanal = 7,	//semanal
        [Display(Name = "Quinzenal", Description = "Quinzenal")]
        Quinzenal = 14,//quinzenal
        [Display(Name = "Mensal", Description = "Mensal")]
        Mensal = 15//mensal
    }
}
