/*
 * Links records into a graph through their comma-separated parent ids: when a node is cached it
 * looks up each parent, appends itself to that parent's Children and adds the parent to its own
 * Parents. Children is therefore complete only after every node has been cached.
 */
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
    public abstract class TreeNodeRef : EntityRef
    {
        public string parent;

        private List<TreeNodeRef> _children = new List<TreeNodeRef>();
        public List<TreeNodeRef> Children
        {
            get
            {
                return _children;
            }
        }

        private List<TreeNodeRef> _parents = new List<TreeNodeRef>();
        public List<TreeNodeRef> Parents
        {
            get
            {
                return _parents;
            }
        }

        public override void CacheReference(IReference reference)
        {
            base.CacheReference(reference);

            if(!string.IsNullOrEmpty(parent))
            {
                MakeLinks(reference);
            }
        }

        private void MakeLinks(IReference reference)
        {
            // "a,b" gives two parents; there is no trimming, so "a, b" looks up " b", and a
            // repeated id links twice.
            var parentIds = parent.Split(new[]{','});
            foreach (var parentId in parentIds)
            {
                var parentRef = reference.Get<TreeNodeRef>(parentId);
                parentRef._children.Add(this);
                _parents.Add(parentRef);
            }            
        }
    }
}
