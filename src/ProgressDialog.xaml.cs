/*
 * A non-modal progress window whose caption and step counts raise PropertyChanged when set.
 * Bindings against the window itself therefore refresh as a caller updates these values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ProjetoSeldetia
{
    public partial class ProgressDialog : Window, INotifyPropertyChanged
    {
        private int _totalSteps;
        private int _currentStep;
        private string _caption;

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                OnPropertyChanged(nameof(Caption));
            }
        }

        /// <summary>
        /// Owner must be set before showing for CenterOwner to place the window over the caller;
        /// Show returns at once, so the caller keeps working.
        /// </summary>
        public void Show(Window owner)
        {
            this.Owner = owner;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Show();
        }

        public int TotalSteps
        {
            get { return _totalSteps; }
            set
            {
                _totalSteps = value;
                OnPropertyChanged(nameof(TotalSteps));
            }
        }

        public int CurrentStep
        {
            get { return _currentStep; }
            set
            {
                _currentStep = value;
                OnPropertyChanged(nameof(CurrentStep));
            }
        }

        public ProgressDialog()
        {
            InitializeComponent();
            // Makes this window its own binding source, so bindings without an explicit source
            // read Caption, TotalSteps and CurrentStep.
            DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    }
