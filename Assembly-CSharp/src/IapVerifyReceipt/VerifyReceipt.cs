/*
 * Holds a serializable receipt-verification result (status, detail, message, count and a product
 * list) and renders it as labeled text lines, with each product's own text appended after the
 * header fields.
 */
namespace IapVerifyReceipt
{
    [System.Serializable]
    public class VerifyReceipt
    {
        public int	 status;
        public string	 detail;
        public string	 message;
        public int	 count;
        public System.Collections.Generic.List<Product>	 product;

        /// <summary>
        /// Because `new` hides object.ToString rather than overriding it, a call through an
        /// object-typed reference gets the default text, not this one.
        /// </summary>
        public new string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder("[VerifyReceipt]\n");
            builder.Append("status: " + status + "\n");
            builder.Append("detail: " + detail + "\n");
            builder.Append("message: " + message + "\n");
            builder.Append("count: " + count + "\n");
            // A null product list is skipped, so the output then holds only the header lines.
            if(product != null)
            {
                foreach(Product productItem in product)
                {
                    builder.Append(productItem.ToString());
                }
            }
                return builder.ToString();
        }

    }
}
