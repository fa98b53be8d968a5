/*
 * Entity for an ad with a link, name, image, active flag, display mode and an optional target
 * Segmento. AdsViewModel copies its link, name and image for mobile clients.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Data.Model
{
    public class Ads
    {
        [Key]
        public Guid ID { get; set; }
        public string Link { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// EnumDataType makes validation reject any value that is not defined in ModoExibicao.
        /// </summary>
        [EnumDataType(typeof(ModoExibicao))]
        [Display(Name = "Modo de exibição")]
        public ModoExibicao Modo { get; set; }

        [ForeignKey(nameof(Segmento))]
        [Display(Name = "Segmento alvo (quando habilitado para segmentos)")]
        public Guid? SegmentoID { get; set; }

        [Display(Name = "Segmento alvo (quando habilitado para segmentos)")]
        public Segmento Segmento { get; set; }
    }
}
