/*
 * Declares two resource dictionaries. Each constructor loads its entries through
 * InitializeComponent, and each class exposes a static KeysOwnerTypes array that names the types
 * it is keyed against.
 */
namespace Valbeza.Controls.ExcelComponent.View {
    
    /// <summary>
    /// ExcelComponentErrorsDictionary
    /// </summary>
    public partial class ExcelComponentErrorsDictionary : System.Windows.ResourceDictionary {
        
        public static readonly System.Type[] KeysOwnerTypes = new System.Type[] { typeof(Valbeza.Controls.ExcelComponent.Model.ExcelComponentErrors) };
        
        public ExcelComponentErrorsDictionary() {
            // The dictionary holds no entries until this generated load runs, so it must stay in
            // the constructor.
            this.InitializeComponent();
        }
    }
}
namespace Valbeza.Controls.ExcelComponent.View {
    
    /// <summary>
    /// ExcelContainerErrorsDictionary
    /// </summary>
    public partial class ExcelContainerErrorsDictionary : System.Windows.ResourceDictionary {
        
        /// <summary>
        /// Lists two types, one from the shared Ole layer and one from the Excel model, where the
        /// array above lists one.
        /// </summary>
        public static readonly System.Type[] KeysOwnerTypes = new System.Type[] { typeof(Valbeza.Controls.Core.Ole.OleContainerMessageKeys), typeof(Valbeza.Controls.ExcelComponent.Model.ExcelContainerMessageKeys) };
        
        public ExcelContainerErrorsDictionary() {
            this.InitializeComponent();
        }
    }
}
