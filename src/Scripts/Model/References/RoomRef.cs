/*
 * Room settings whose nav_mesh comma list is split into the names that GetNavMeshes returns once
 * the reference is cached.
 */
using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
    public class RoomRef : EntityRef
    {
        public string path;
        public string door_prefab_path;
        public string ambient_sound_id;
        public string nav_mesh;
        public bool sniper;

        private string[] _navMeshes;

        public IEnumerable<string> GetNavMeshes()
        {
            return _navMeshes;
        }

        public override void CacheReference(IReference ireference)
        {
            base.CacheReference(ireference);
            CacheNavMeshes();
        }

        private void CacheNavMeshes()
        {
            try
            {
                // No trimming is done, so "a, b" gives "a" and " b". GetNavMeshes returns null
                // before caching or when nav_mesh is null.
                _navMeshes = nav_mesh.Split(',');
            }
            catch (Exception)
            {

            }
        }
    }
}
