/*
 * Abstract base that sets category to CATEGORY_1D when constructed.
 */
namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D {
    internal abstract class OneDimensionalSpec : BarcodeSpec {
        public OneDimensionalSpec() {
            category = CATEGORY_1D;
        }
    }
}
