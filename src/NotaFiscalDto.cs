/*
 * Holds one grid row, with every field already formatted as text.
 */
namespace ProjetoSeldetia
{
    public class NotaFiscalDto
    {
        public string Emissão { get; set; }
        public string Nota { get; set; }
        public string Serie { get; set; }
        public string ValorTotal { get; set; }
    }
}
