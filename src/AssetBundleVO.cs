/*
 * Describes a set of asset bundles, each with a name, an MD5 string, a length, a leaf flag and a
 * string-keyed map of assets that list their dependencies. Nothing here loads bundles. The
 * ToString overrides build a readable dump, and the outer one joins each bundle's dump in list
 * order.
 */
using System.Text;
using System.Collections.Generic;
 	public class AssetBundleVO
    {
        public List<Bundle> bundles;

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("AssetBundleVO is \n");
            // bundles must be non-null, because foreach over a null list throws
            // NullReferenceException.
            foreach (Bundle b in bundles)
            {
                sb.Append(b.ToString());
            }
            return sb.ToString();
        }

        public class Asset
        {
            public string name;
            public string type;
            public string[] dependencies;

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder("asset is \n");
                sb.Append("name is " + name + " type is " + type + "\n");
                // dependencies must be non-null; an empty array adds no lines.
                foreach (string s in dependencies)
                {
                    sb.Append("dependencies is " + s + "\n");
                }
                return sb.ToString();
            }
        }

        public class Bundle
        {
            public string name;
            public string md5;
            public long length;
            public bool isLeaf;
            public Dictionary<string, Asset> content;

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder("Bundle is \n");
				sb.Append("name is " + name + " md5 is " + md5 + " length is " + length + " isleaf " + isLeaf + "\n");
                foreach (KeyValuePair<string, Asset> kv in content)
                {
					// No newline follows the key, so the asset dump continues on the same line.
					sb.Append("key is " + kv.Key + " value is " + kv.Value.ToString());
                }
                return sb.ToString();
            }
        }
    }
