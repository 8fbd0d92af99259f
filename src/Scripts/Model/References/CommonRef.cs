namespace Zenmetor.ContractKiller3.Model
{
    /// <summary>
    /// Миниатюрка, предназначенная для того, чтобы хранить в XML произвольные, "ничьи" константные данные.
    /// </summary>
    public class CommonRef : EntityRef
    {
        /// <summary>
        /// Stored as text. Any typed meaning is up to the reader.
        /// </summary>
        public string value;
    }
}
