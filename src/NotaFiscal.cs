/*
 * Reads one XML file into a NotaFiscal record holding the issue date, number, series, total value
 * and an authorization flag, and converts that record into a string-only NotaFiscalDto for
 * display. LerNota takes the first matching element for each field and, where two tags can carry
 * the same field, prefers one over the other. It returns null instead of a record for files it
 * rejects. GenerateDto formats the date and the value with the current culture.
 */
using System;
using System.Globalization;
using System.Xml;

namespace ProjetoSeldetia
{
    public class NotaFiscal
    {
        public DateTime Emissão {  get; set; }
        public string Nota {  get; set; }
        public string Serie { get; set; }
        public double ValorTotal { get; set; }
        public bool Autorizada { get; set; }
        public override string ToString()
        {
            return "Emissão: " + Emissão.ToString() + " Nota: " + Nota + " Serie: " + Serie + " ValorTotal: " + ValorTotal.ToString();
        }

        /// <summary>
        /// Returns null for non-.xml paths, for malformed XML, for NfeInutilizacao files, for any file
        /// containing dhEvento and for files lacking the value, date, number or series. Only the
        /// first element with each tag name is used.
        /// </summary>
        public static NotaFiscal LerNota(string path)
        {
            if (path.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, DTDs and external entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                try
                {
                    doc.Load(path);
                }
                catch (XmlException)
                {
                    return null;
                }

                NotaFiscal nota = new NotaFiscal();

                XmlNode emissao = doc.GetElementsByTagName("dhEmi").Item(0);
                XmlNode dhEvento = doc.GetElementsByTagName("dhEvento").Item(0);
                XmlNode nF = doc.GetElementsByTagName("nNF").Item(0);

                XmlNode cT = doc.GetElementsByTagName("nCT").Item(0);
                // nNF wins over nCT when both exist; Item(0) yields null when no element has the
                // name, which the check below turns into a null result.
                var notaAuxiliar = nF != null ? nF : cT;

                XmlNode serie = doc.GetElementsByTagName("serie").Item(0);
                XmlNode vNf = doc.GetElementsByTagName("vNF").Item(0);

                XmlNode vTPrest = doc.GetElementsByTagName("vTPrest").Item(0);
                // Here the preference is reversed: vTPrest wins over vNF, so a file holding both
                // reports vTPrest.
                var valorAuxiliar = vTPrest != null ? vTPrest : vNf;


                XmlNode autorizada = doc.GetElementsByTagName("infProt").Item(0);
                XmlNode cancelada = doc.GetElementsByTagName("NfeInutilizacao").Item(0);

                if (cancelada != null)
                    return null;

                if (dhEvento == null && valorAuxiliar != null && emissao != null && notaAuxiliar != null && serie != null)
                {
                    // The XML writes the value with a dot as the decimal separator, in any culture.
                    nota.ValorTotal = double.Parse(valorAuxiliar.InnerText, CultureInfo.InvariantCulture);
                    // Parsed with the current culture; a timestamp that carries a UTC offset is
                    // converted to local time.
                    nota.Emissão = DateTime.Parse(emissao.InnerText);
                    nota.Nota = notaAuxiliar.InnerText;
                    nota.Serie = serie.InnerText;
                    nota.Autorizada = autorizada != null;
                    return nota;
                }
                return null;
            }

            else
                return null;
        }

        /// <summary>
        /// The value uses the same pattern as the window's total, so 99.9 becomes "R$ 99,90" under
        /// pt-BR.
        /// </summary>
        public NotaFiscalDto GenerateDto()
        {
            NotaFiscalDto notaFiscalDto = new NotaFiscalDto
            {
                Emissão = Emissão.ToShortDateString(),
                Nota = Nota,
                Serie = Serie,
                ValorTotal = ValorTotal.ToString("R$ #,##0.00;-#,##0.00")
            };

            return notaFiscalDto;
        }
    }
}
