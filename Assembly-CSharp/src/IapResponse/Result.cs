/*
 * Serializable record holding a response's message, code, txid, receipt, count and product list,
 * with a ToString that renders all of them as multi-line text.
 */
using System.Text;
using System.Collections.Generic;
using IapVerifyReceipt;

namespace IapResponse {
    [System.Serializable]
    public class Result {
        public string message;
        public string code;
        public string txid;
        public string receipt;
        public int count;
        public List<Product> product;

        /// <summary>
        /// Each scalar field goes on its own "name: value" line under a "[Result]" header, and a
        /// null string prints as an empty value.
        /// </summary>
        public override string ToString() {
            StringBuilder result = new StringBuilder("[Result]\n");
            result.Append("message: " + message + "\n");
            result.Append("code: " + code + "\n");
            result.Append("txid: " + txid + "\n");
            result.Append("receipt: " + receipt + "\n");
            result.Append("count: " + count + "\n");

            // A null product list is skipped, and each Product's own ToString is appended with no
            // separator between entries.
            if (product != null) {
                foreach (Product e in product) {
                    result.Append(e.ToString());
                }
            }
            return result.ToString();
        }
    }
}
