using System.Windows.Controls;

namespace ShapeUp
{
    /// <summary>
    /// Interaction logic for ShapeUpViewDockpane.xaml
    /// </summary>
    public partial class ShapeUpViewDockpaneView : UserControl
    {
        public ShapeUpViewDockpaneView()
        {
            // Loads the XAML, whose ItemsControl binds to wktComponents on the data context.
            InitializeComponent();
        }
    }
}
