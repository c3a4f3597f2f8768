/*
 * A WPF window that keeps four precision values (X1, Y1, X2, Y2) in the application settings and
 * launches a Translator with or without them. The constructor loads the stored values into four
 * text boxes. The multiple-mode handler reads the boxes, replaces zeros with 1, saves the settings
 * and passes the saved values to a new Translator. The window is hidden while a Translator is
 * constructed and shown again once the constructor returns. Four identical PreviewTextInput
 * handlers limit typing to digits and a single dot.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Data.SQLite; // install-package System.Data.SQLite
using System.Globalization;
using System.Windows;
using System.Windows.Controls;



namespace taltaren
{
    public partial class MainWindow : Window
    {    
        /// <summary>
        /// Uses the invariant culture so a stored 0.5 shows as "0.5", not "0,5", which matches the
        /// dot that the input filters accept and the parser expects.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();                       
            
            PrecisionX1TextBox.Text = Properties.Settings.Default.X1.ToString(CultureInfo.InvariantCulture);
            PrecisionY1TextBox.Text = Properties.Settings.Default.Y1.ToString(CultureInfo.InvariantCulture);
            PrecisionX2TextBox.Text = Properties.Settings.Default.X2.ToString(CultureInfo.InvariantCulture);
            PrecisionY2TextBox.Text = Properties.Settings.Default.Y2.ToString(CultureInfo.InvariantCulture);
        }
             
        /// <summary>
        /// Single mode reads nothing from the boxes and leaves the settings unchanged; Translator
        /// is built with its parameterless constructor.
        /// </summary>
        private void SingleButton_Click(object sender, RoutedEventArgs e)
        {            
            // Ocultar la MainWindow
            this.Hide();
            // Instancia la ventana Translator
            Translator tra = new Translator();
            // Muestra de nuevo la MainWindow
            this.Show();
        }
     
        private void MultipleButton_Click(object sender, RoutedEventArgs e)
        {
            // Ocultar la MainWindow
            this.Hide();

            // Si la precision es cero la establezco a 1 para que no de errores
            if (PrecisionX1TextBox.Text == "0") PrecisionX1TextBox.Text = "1";
            if (PrecisionY1TextBox.Text == "0") PrecisionY1TextBox.Text = "1";
            if (PrecisionX2TextBox.Text == "0") PrecisionX2TextBox.Text = "1";
            if (PrecisionY2TextBox.Text == "0") PrecisionY2TextBox.Text = "1";

            // Only the exact text "0" is rewritten in the boxes above, so text such as "00" stays
            // visible as typed and is corrected after parsing.
            double precisionx1;
            double precisiony1;
            double precisionx2;
            double precisiony2;

            // TryParse's result is ignored. If a box is empty, holds only "." or a zero such as
            // "0.0", the out value is 0, which becomes 1 as well.
            double.TryParse(PrecisionX1TextBox.Text, NumberStyles.Any, new NumberFormatInfo { NumberDecimalSeparator = "." }, out precisionx1);
            // The explicit NumberFormatInfo fixes "." as the decimal separator whatever the
            // current culture, so "2.5" parses as 2.5 on every machine.
            double.TryParse(PrecisionY1TextBox.Text, NumberStyles.Any, new NumberFormatInfo { NumberDecimalSeparator = "." }, out precisiony1);
            double.TryParse(PrecisionX2TextBox.Text, NumberStyles.Any, new NumberFormatInfo { NumberDecimalSeparator = "." }, out precisionx2);
            double.TryParse(PrecisionY2TextBox.Text, NumberStyles.Any, new NumberFormatInfo { NumberDecimalSeparator = "." }, out precisiony2);
            if (precisionx1 == 0) precisionx1 = 1;
            if (precisiony1 == 0) precisiony1 = 1;
            if (precisionx2 == 0) precisionx2 = 1;
            if (precisiony2 == 0) precisiony2 = 1;

            // The values are saved before Translator is built, so the constructor shows them on
            // the next start; Translator gets the same numbers read back from the settings.
            Properties.Settings.Default.X1 = precisionx1;
            Properties.Settings.Default.Y1 = precisiony1;
            Properties.Settings.Default.X2 = precisionx2;
            Properties.Settings.Default.Y2 = precisiony2;
            Properties.Settings.Default.Save();

            // Instancio la ventana Translator y le paso el valor de la precision 
            Translator tra = new Translator(Properties.Settings.Default.X1,
                                            Properties.Settings.Default.Y1,
                                            Properties.Settings.Default.X2,
                                            Properties.Settings.Default.Y2);
            // Muestra de nuevo la MainWindow
            this.Show();
        }
    
        /// <summary>
        /// Cancels typed input unless its last character is a digit or it is a dot and the box has
        /// no dot yet. For example, with "1.5" in the box, a typed "." is rejected and "7" is
        /// accepted.
        /// </summary>
        private void PrecisionX1TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            bool IsTextDecimal = false;
            if (e.Text == ".")
            {
                // The dot may come first, so ".5" can be typed; it parses to 0.5.
                if (!((TextBox)sender).Text.Contains("."))
                    IsTextDecimal = true;
            }
            // Setting Handled to true stops the text from reaching the box. The non-short-circuit
            // & evaluates both operands, but the result is the same as &&.
            if (!char.IsDigit(e.Text, e.Text.Length - 1) & !IsTextDecimal)
                e.Handled = true;
        }

        /// <summary>
        /// Same digit-and-single-dot filter as for X1, applied to the Y1 box.
        /// </summary>
        private void PrecisionY1TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            bool IsTextDecimal = false;
            if (e.Text == ".")
            {
                if (!((TextBox)sender).Text.Contains("."))
                    IsTextDecimal = true;
            }
            if (!char.IsDigit(e.Text, e.Text.Length - 1) & !IsTextDecimal)
                e.Handled = true;
        }

        /// <summary>
        /// Same filter as for X1, applied to the X2 box.
        /// </summary>
        private void PrecisionX2TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            bool IsTextDecimal = false;
            if (e.Text == ".")
            {
                if (!((TextBox)sender).Text.Contains("."))
                    IsTextDecimal = true;
            }
            if (!char.IsDigit(e.Text, e.Text.Length - 1) & !IsTextDecimal)
                e.Handled = true;
        }

        /// <summary>
        /// Same filter as for X1, applied to the Y2 box.
        /// </summary>
        private void PrecisionY2TextBox_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            bool IsTextDecimal = false;
            if (e.Text == ".")
            {
                if (!((TextBox)sender).Text.Contains("."))
                    IsTextDecimal = true;
            }
            if (!char.IsDigit(e.Text, e.Text.Length - 1) & !IsTextDecimal)
                e.Handled = true;
        }
    }
}
