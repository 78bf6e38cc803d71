using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GalroRo.ApplicationCore.Forms
{
    /// <summary>
    /// LocalContext - The application context of a forms program: holds its open forms and ends
    /// the message loop when the last one closes.
    /// </summary>
    public class LocalContext : ApplicationContext
    {
        private readonly List<Form> m_lstForms = new List<Form>();

        /// <summary>
        /// The number of open forms.
        /// </summary>
        public int Count
        {
            get { return m_lstForms.Count; }
        }

        /// <summary>
        /// The open form at the index, in the order they were added.
        /// </summary>
        public Form this[int intIndex]
        {
            get { return m_lstForms[intIndex]; }
        }

        /// <summary>
        /// Adds a form and shows it; it leaves the context when it closes.
        /// </summary>
        public void Add(Form frmAdd)
        {
            m_lstForms.Add(frmAdd);
            frmAdd.FormClosed += _FormClosed;
            frmAdd.Show();
        }

        private void _FormClosed(object sender, FormClosedEventArgs e)
        {
            Form frmClosed = (Form)sender;

            frmClosed.FormClosed -= _FormClosed;
            m_lstForms.Remove(frmClosed);
            // The last form closing ends Application.Run
            if (m_lstForms.Count == 0)
            {
                ExitThread();
            }
        }
    }
}
