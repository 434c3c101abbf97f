/*
 * Lets the user pick one or more folders, reads their .xml files on a background task, and shows
 * the parsed notes in a grid along with their count and summed value. ButtonDiretorio_Click stores
 * the chosen folders and the subdirectory answer in fields, updates the path box, then starts
 * CalculeNotas, which reads both fields. CalculeNotas passes each file through NotaFiscal.LerNota,
 * drops null results, turns the rest into NotaFiscalDto rows and updates a ProgressDialog as it
 * goes. After a scan, the copy buttons are enabled only when the grid has rows; they copy the path
 * text or the total without its currency prefix.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;
using Ookii.Dialogs.Wpf;

namespace ProjetoSeldetia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        string[] selectedFolders;
        /// <summary>
        /// This is reassigned only when a chosen folder has subdirectories, so otherwise the answer
        /// from an earlier selection stays in effect; its initial None selects the top-level scan.
        /// </summary>
        MessageBoxResult messageBoxResult;
        private void ButtonDiretorio_Click(object sender, RoutedEventArgs e)
        {
            VistaFolderBrowserDialog folderDlg = new();

            folderDlg.Multiselect = true;
            var dlgResult = folderDlg.ShowDialog();

            selectedFolders = folderDlg.SelectedPaths;

            if (dlgResult == true)
            {
                // Looks only for immediate subdirectories, and asks once for the whole selection.
                if (selectedFolders.Any(x => Directory.GetDirectories(x).Length > 0))
                {
                    messageBoxResult = MessageBox.Show("Há subdiretórios em pelo menos uma pasta escolhida, deseja ler os arquivos destes diretórios?", "Atenção", MessageBoxButton.YesNo, MessageBoxImage.Question);
                }

                // Several paths are listed one per line, each after a quote character, in red; a
                // single path appears plainly in black.
                if (selectedFolders.Length > 1)
                {
                    TextBoxPath.Text = "";
                    foreach (var item in selectedFolders)
                    {
                        TextBoxPath.Text += $"\"{item}\n";
                    }

                    TextBoxPath.Foreground = new SolidColorBrush(Colors.Red);
                }

                if (selectedFolders.Length == 1)
                {
                    TextBoxPath.Text = selectedFolders[0];

                    TextBoxPath.Foreground = new SolidColorBrush(Colors.Black);
                }
                // Not awaited: CalculeNotas is async void, so this handler returns once the
                // background scan starts.
                CalculeNotas();
            }
        }

        private async void CalculeNotas()
        {
            ProgressDialog progressdialog = new();
            progressdialog.TotalSteps = 0;
            progressdialog.CurrentStep = 0;
            progressdialog.Caption = "Lendo arquivos...";
            progressdialog.Show(this);
            double TotalNotas = 0;
            List<NotaFiscalDto> notaFiscalDtos = new();

            // Seleciona o metodo de cálculo de acordo com escolha do usuario
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                notaFiscalDtos = await Task.Run(() => selectedFolders
                .SelectMany(folder =>
                {
                    var files = Directory.GetFiles(folder, "*.xml", SearchOption.AllDirectories);
                    // SelectMany walks the folders lazily, so TotalSteps grows folder by folder:
                    // with folders of 3 and 5 files it is 3 while steps 1 to 3 run, then 8.
                    progressdialog.TotalSteps += files.Length;
                    return files;
                })
                .Select(nota =>
                {
                    progressdialog.CurrentStep++;
                    return NotaFiscal.LerNota(nota);
                })
                .Where(nota => nota != null)
                .Select(nota =>
                {
                    // Every note LerNota returns is summed, whether or not it is authorized.
                    TotalNotas += nota.ValorTotal;
                    return nota.GenerateDto();
                })
                .ToList());
            }
            else
            {
                notaFiscalDtos = await Task.Run(() => selectedFolders
                .SelectMany(folder =>
                {
                    var files = Directory.GetFiles(folder, "*.xml", SearchOption.TopDirectoryOnly);
                    progressdialog.TotalSteps += files.Length;
                    return files;
                })
                .Select(nota =>
                {
                    progressdialog.CurrentStep++;
                    return NotaFiscal.LerNota(nota);
                })
                .Where(nota => nota != null)
                .Select(nota =>
                {
                    TotalNotas += nota.ValorTotal;
                    return nota.GenerateDto();
                })
                .ToList());
            }

            // The indexes below assume one generated column per NotaFiscalDto property, in
            // declaration order.
            dataGridNotas.Columns.Clear();
            dataGridNotas.ItemsSource = notaFiscalDtos;
            dataGridNotas.Columns[0].Header = "Emissão";
            dataGridNotas.Columns[0].Width = 150;
            dataGridNotas.Columns[0].IsReadOnly = true;

            dataGridNotas.Columns[1].Header = "Nota";
            dataGridNotas.Columns[1].Width = 150;
            dataGridNotas.Columns[1].IsReadOnly = true;

            dataGridNotas.Columns[2].Header = "Serie";
            dataGridNotas.Columns[2].Width = 150;
            dataGridNotas.Columns[2].IsReadOnly = true;

            dataGridNotas.Columns[3].Header = "R$ Total";
            dataGridNotas.Columns[3].Width = 150;
            dataGridNotas.Columns[3].IsReadOnly = true;

            // Positive and zero totals get an "R$ " prefix and negatives only a minus sign; under
            // pt-BR, 1234.5 becomes "R$ 1.234,50".
            TextBoxTotal.Text = TotalNotas.ToString("R$ #,##0.00;-#,##0.00");
            TextBoxQtdNotas.Text = notaFiscalDtos.Count.ToString();
            progressdialog.Close();

            if (dataGridNotas.Items.Count > 0)
            {
                Button_CopyPath.IsEnabled = true;
                Button_CopyTotal.IsEnabled = true;
            }
            else 
            {
                Button_CopyPath.IsEnabled = false;
                Button_CopyTotal.IsEnabled = false;
            }
        }


        // Para energisar os links
        private static int TipoCalculo = 2;
        /// <summary>
        /// Shell execution opens the URI with its default handler; setting Handled stops the
        /// hyperlink's own navigation.
        /// </summary>
        private void HyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        private void Button_CopyPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Clipboard.SetText(TextBoxPath.Text);
        }

        private void Button_CopyTotal_Click(object sender, RoutedEventArgs e)
        {
            // Drops the three-character "R$ " prefix, so "R$ 1.234,50" is copied as "1.234,50".
            System.Windows.Clipboard.SetText(TextBoxTotal.Text.Substring(3));
        }
    }


}
