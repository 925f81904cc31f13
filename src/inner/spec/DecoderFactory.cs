/*
 * Maps barcode type constants from BarcodeProcessor to new decoder instances, for one type, a list
 * of types, or every supported type. Each call creates fresh decoders, so callers do not share
 * decoder state.
 */
using System.Collections;
using OnBarcode.BarcodeReader.inner.Boundaries;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code11.f;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code128.g;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code2of5;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.code39.h;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory1D.upcean;
using OnBarcode.BarcodeReader.inner.spec.SpecCategory2D.pdf417;

namespace OnBarcode.BarcodeReader.inner.spec
{
    /// <summary>
    /// Creates the barcode decoders by barcode type.
    /// </summary>
    internal class DecoderFactory
    {
        /// <summary>
        /// Some symbologies share a reader class under another name: EAN8 uses UpcEanReader, EAN13
        /// uses Ean13Reader2, UPCA uses Ean13Reader. A type not listed gives null.
        /// </summary>
        public static BarcodeSpec GetBarcodeDecode(int type)
        {
            switch (type)
            {
                case BarcodeProcessor.CODE11:
                    return new Code11Decoder();
                case BarcodeProcessor.CODE39:
                    return new Code39Reader();
                case BarcodeProcessor.EAN8:
                    return new UpcEanReader();
                case BarcodeProcessor.EAN13:
                    return new Ean13Reader2();
                case BarcodeProcessor.INTERLEAVED25:
                    return new Code2of5Decoder();
                case BarcodeProcessor.CODE128:
                    return new Code128Decoder();
                case BarcodeProcessor.UPCA:
                    return new Ean13Reader();
                case BarcodeProcessor.UPCE:
                    return new UpcEReader();
                case BarcodeProcessor.PDF417:
                    return new Pdf417ScanLineDecoder();
                default:
                    return null;
            }
        }

        /// <summary>
        /// A null or empty list means all decoders. Each element must be a boxed int for the cast
        /// to succeed. An unknown type adds a null entry, so the result has exactly one entry per
        /// requested type, in the same order.
        /// </summary>
        public static ArrayList GetBarcodeDecodes(ArrayList types)
        {
            if (types == null || types.Count == 0)
                return GetAllDecodes();

            ArrayList decoders = new ArrayList();
            for (int i = 0; i < types.Count; i++)
            {
                int type = (int)types[i];
                decoders.Add(GetBarcodeDecode(type));
            }
            return decoders;
        }

        /// <summary>
        /// Nine decoders, one per case in GetBarcodeDecode, listed in a different order; callers
        /// that try them in turn see this order.
        /// </summary>
        public static ArrayList GetAllDecodes()
        {
            ArrayList decoders = new ArrayList();
            decoders.Add(new Code11Decoder());
            decoders.Add(new UpcEanReader());
            decoders.Add(new Ean13Reader2());
            decoders.Add(new Code39Reader());
            decoders.Add(new Code2of5Decoder());
            decoders.Add(new Code128Decoder());
            decoders.Add(new Ean13Reader());
            decoders.Add(new UpcEReader());
            decoders.Add(new Pdf417ScanLineDecoder());
            return decoders;
        }
    }
}
