/*
 * Tests NotaFiscal.LerNota and GenerateDto against small XML files written into a temporary
 * folder. Each test builds its files with Escreva, reads them back and asserts on the parsed
 * fields or on a null result. The constructor fixes the culture to pt-BR before every test, and
 * Dispose removes the folder afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace ProjetoSeldetia.Tests
{
    public class NotaFiscalTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own empty folder.
        /// </summary>
        private readonly string pasta = Directory.CreateTempSubdirectory().FullName;

        public NotaFiscalTests()
        {
            // The users' culture, on which the "R$" formats depend.
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
        }

        public void Dispose()
        {
            // Deletes recursively, because each test leaves its XML files inside the folder.
            Directory.Delete(pasta, true);
        }

        private string Escreva(string nome, string corpo)
        {
            string path = Path.Combine(pasta, nome);
            // Wraps the fragment in a single doc root so the file is well-formed XML; quebrado.xml
            // breaks this on purpose with an unclosed tag.
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><doc>" + corpo + "</doc>");
            return path;
        }

        [Fact]
        public void LerNota_NFeAutorizada_GeraDtoDaGrade()
        {
            string path = Escreva("nfe.xml",
                "<ide><serie>1</serie><nNF>4521</nNF><dhEmi>2026-03-15T12:00:00-03:00</dhEmi></ide>" +
                "<total><vNF>1234.50</vNF></total><infProt><cStat>100</cStat></infProt>");

            NotaFiscal nota = NotaFiscal.LerNota(path);
            NotaFiscalDto dto = nota.GenerateDto();

            // Converts the -03:00 instant to local time, so the expectation holds whatever time
            // zone the machine uses.
            DateTime emissao = new DateTimeOffset(2026, 3, 15, 12, 0, 0, TimeSpan.FromHours(-3)).LocalDateTime;
            Assert.Equal("4521", nota.Nota);
            Assert.Equal("1", nota.Serie);
            // Compares the double to six decimal places rather than exactly.
            Assert.Equal(1234.5, nota.ValorTotal, 6);
            Assert.True(nota.Autorizada);
            Assert.Equal(emissao, nota.Emissão);
            Assert.Equal(emissao.ToShortDateString(), dto.Emissão);
            Assert.Equal("4521", dto.Nota);
            Assert.Equal("1", dto.Serie);
            // Under pt-BR, 1234.5 formats with a dot for thousands and a comma for decimals.
            Assert.Equal("R$ 1.234,50", dto.ValorTotal);

            // The value is read the same where the dot is the decimal separator.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // If the value were parsed with the current culture, en-US would still read it as
            // 1234.5, but pt-BR would read the dot as a thousands separator.
            Assert.Equal(1234.5, NotaFiscal.LerNota(path).ValorTotal, 6);
        }

        [Fact]
        public void LerNota_CTeEDocumentoMisto_EscolhemNumeroEValor()
        {
            // An upper-case extension, which the folder search on Windows also returns.
            string cte = Escreva("CTE.XML",
                "<serie>2</serie><nCT>77</nCT><dhEmi>2026-03-15T12:00:00-03:00</dhEmi><vTPrest>350.00</vTPrest>");
            string misto = Escreva("misto.xml",
                "<serie>3</serie><nNF>10</nNF><nCT>20</nCT><dhEmi>2026-03-15T12:00:00-03:00</dhEmi>" +
                "<vNF>100.00</vNF><vTPrest>200.00</vTPrest>");

            NotaFiscal notaCte = NotaFiscal.LerNota(cte);
            NotaFiscal notaMista = NotaFiscal.LerNota(misto);

            // With no infProt/cStat element, Autorizada is expected to be false.
            Assert.Equal("77", notaCte.Nota);
            Assert.Equal(350, notaCte.ValorTotal, 6);
            Assert.False(notaCte.Autorizada);
            // When both kinds of tags are present, the number comes from nNF (10) but the value
            // from vTPrest (200).
            Assert.Equal("10", notaMista.Nota);
            Assert.Equal(200, notaMista.ValorTotal, 6);
        }

        [Fact]
        public void LerNota_ArquivosQueNaoSaoNotas_DevolvemNull()
        {
            string texto = Escreva("nota.txt", "<nNF>1</nNF>");
            string inutilizacao = Escreva("inut.xml",
                "<NfeInutilizacao><serie>1</serie><nNF>5</nNF><dhEmi>2026-03-15T12:00:00-03:00</dhEmi><vNF>1.00</vNF></NfeInutilizacao>");
            string evento = Escreva("evento.xml",
                "<serie>1</serie><nNF>6</nNF><dhEmi>2026-03-15T12:00:00-03:00</dhEmi><dhEvento>2026-03-16T09:00:00-03:00</dhEvento><vNF>1.00</vNF>");

            // Each case must return null rather than throw: a non-.xml extension, an inutilização
            // root, an event date, missing serie and dhEmi, and malformed XML.
            Assert.Null(NotaFiscal.LerNota(texto));
            Assert.Null(NotaFiscal.LerNota(inutilizacao));
            Assert.Null(NotaFiscal.LerNota(evento));
            Assert.Null(NotaFiscal.LerNota(Escreva("outro.xml", "<nNF>7</nNF>")));
            Assert.Null(NotaFiscal.LerNota(Escreva("quebrado.xml", "<nNF>8")));
        }
    }
}
