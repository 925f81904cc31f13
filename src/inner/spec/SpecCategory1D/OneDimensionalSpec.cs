namespace OnBarcode.BarcodeReader.inner.spec.SpecCategory1D {
    internal abstract class OneDimensionalSpec : Galdezo {
        public OneDimensionalSpec() {
            category = CATEGORY_1D;
        }
    }
}
