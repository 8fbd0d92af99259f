/*
 * An immutable record of one pack's id, url and size, all set once in the constructor. Size comes
 * from a size provider and can be -1 when the reference has no matching entry. ToString puts each
 * field on its own line.
 */
namespace DLC
{
    public class AssetBundlePackData : IAssetBundlePackData
    {
        private readonly string _id;
        private readonly string _url;
        private readonly int _size;

        public string id
        {
            get { return _id; }
        }

        public string url
        {
            get { return _url; }
        }

        public int size
        {
            get { return _size; }
        }

        public AssetBundlePackData(string id, string url, int size)
        {
            _id = id;
            _url = url;
            _size = size;
        }

        public override string ToString()
        {
            return string.Format("id = {0}\nurl = {1}\nsize = {2}", id, url, size);
        }
    }
}
