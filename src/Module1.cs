using ArcGIS.Desktop.Framework;
using ArcGIS.Desktop.Framework.Contracts;

namespace ShapeUp
{
    /// <summary>
    /// Add-in module; it keeps no state of its own besides the cached instance.
    /// </summary>
    internal class Module1 : Module
    {
        /// <summary>
        /// Filled on the first read of Current; the id passed to FindModule must match the module
        /// id the add-in declares.
        /// </summary>
        private static Module1 _this;

        /// <summary>
        /// Retrieve the singleton instance to this module here
        /// </summary>
        public static Module1 Current => _this ?? (_this = (Module1)FrameworkApplication.FindModule("ShapeUp_Module"));

        #region Overrides
        /// <summary>
        /// Called by Framework when ArcGIS Pro is closing
        /// </summary>
        /// <returns>False to prevent Pro from closing, otherwise True</returns>
        protected override bool CanUnload()
        {
            //return false to ~cancel~ Application close
            return true;
        }

        #endregion Overrides

    }
}
