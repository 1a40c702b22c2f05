using CytaVan.Editor.UIs.Fragments;
using System.Drawing.Text;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// Timetable.xaml の相互作用ロジック
    /// </summary>
    public partial class Timetable : FocusScope
    {
        /// <summary>
        /// InitializeComponent must run before the trackViewer, laneViewer, ruler and marker fields
        /// are used, because it assigns them.
        /// </summary>
        public Timetable()
        {
            InitializeComponent();
        }
    }
}
