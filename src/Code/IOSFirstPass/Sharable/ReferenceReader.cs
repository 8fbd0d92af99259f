/*
 * Loads the reference data stored as a text asset and turns it into a parsed Reference object.
 * Read chooses a source: when EnvComponent.Instance is null it returns the bundled asset's text as
 * UTF-8 bytes, and otherwise it passes that text to EnvComponent's LoadReference and returns
 * whatever bytes that call produces. ReadAndParse wraps those bytes in a memory stream, fills the
 * tables, and then runs post-load processing on them. ReadOverride reads a separate override asset
 * and never goes through EnvComponent.
 */
using System.IO;
using UnityEngine;
using System.Text;

namespace Zenmetor.ContractKiller3 {
    public static class ReferenceReader {
        
        const string REF_FILENAME = "Config/reference";

        const string REF_OVERRIDE_FILENAME = "Config/reference_override";

        public static byte[] Read() {
            // If the asset is missing, Resources.Load returns null, the cast keeps it null, and
            // reading .text throws a NullReferenceException.
            var referenceData = ((TextAsset) Resources.Load(REF_FILENAME)).text;

            if( EnvComponent.Instance == null ) {
                UnityEngine.Debug.LogError("not in the game,load reference from resource folder");
                return Encoding.UTF8.GetBytes(referenceData);
            } else {
                UnityEngine.Debug.LogError("From Unity log load reference from local or cache folder");
                return EnvComponent.Instance.LoadReference(referenceData);
            }
        }

        public static byte[] ReadOverride() {
            return System.Text.Encoding.UTF8.GetBytes(((TextAsset)Resources.Load(REF_OVERRIDE_FILENAME)).text);
        }
        
        public static Reference ReadAndParse() {
            // Read the file
            var data = Read();

            // Parse the file
            var stream = new MemoryStream(data);
            var reference = new Reference();
            reference.ParseTables(stream);
            // This runs after ParseTables, so it works on tables that are already filled.
            reference.postLoadProcess();
            return reference;
        }
    }
}
