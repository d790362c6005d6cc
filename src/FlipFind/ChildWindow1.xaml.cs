/*
 * A message dialog whose OK button sets DialogResult to true and whose Cancel button sets it to
 * false. Callers set the text through TextLabel and tag the dialog with a ConfirmationType so
 * their Closed handler can tell which question was asked.
 */
using System.Windows;
using System.Windows.Controls;

namespace FlipFind
{
    public enum ConfirmationType
    {
        Confirmation,
        GiveUp
    }
    public partial class ChildWindow1 : ChildWindow
    {
        private ConfirmationType ct = ConfirmationType.Confirmation;

        public ChildWindow1()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Only stored here; this class never reads it, so its meaning comes from the caller.
        /// </summary>
        public ConfirmationType ChildConfirmationType
        {
            get { return ct; }
            set { ct = value; }
        }

        public string TextLabel
        {
            get{return txtmsg.Text;}
            set { txtmsg.Text = value; }
        }
    }
}
