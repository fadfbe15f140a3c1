/*
 * Stores one detail line as eight strings: item, specification, measurement dimension, quantity,
 * price, amount, tax scheme and tax amount, with no checks or conversion.
 */
using System;

namespace PelnoRen
{
    /// <summary>
    /// Quantity, Price and Amount are text, so blank or malformed values are kept as given and
    /// unset ones stay null. Callers must parse before computing: Quantity "2" and Price "1.50"
    /// only give 3.00 after conversion.
    /// </summary>
    class ItemData
    {
        private String _Item;
        public String Item
        {
            get { return _Item; }
            set { _Item = value; }
        }
        private String _Specification;
        public String Specification
        {
            get { return _Specification; }
            set { _Specification = value; }
        }
        private String _MeasurementDimension;
        public String MeasurementDimension
        {
            get { return _MeasurementDimension; }
            set { _MeasurementDimension = value; }
        }
        private String _Quantity;
        public String Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        private String _Price;
        public String Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private String _Amount;
        public String Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        private String _TaxScheme;
        public String TaxScheme
        {
            get { return _TaxScheme; }
            set { _TaxScheme = value; }
        }
        private String _TaxAmount;
        public String TaxAmount
        {
            get { return _TaxAmount; }
            set { _TaxAmount = value; }
        }
    }
}
