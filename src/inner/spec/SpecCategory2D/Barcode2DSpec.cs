/*
 * Base for two-dimensional barcode specs, whose constructor sets the inherited category to the 2D
 * category.
 */
using OnBarcode.BarcodeReader.inner.spec;

namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory2D
{
    internal abstract class Barcode2DSpec : BarcodeSpec
    {
        /// <summary>
        /// Constructor for no parameter.
        /// </summary>
        public Barcode2DSpec()
        {
            category = CATEGORY_2D;
        }
    }
}
