/*
 * Lazily created singleton that pools BulletTrail instances per prefab and updates the active ones
 * every frame. A trail counts as free while its GameObject is inactive, so a caller must activate
 * it with Blink or Show, or the same instance can be handed out again. Hide returns a trail to the
 * pool.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
    [AddComponentMenu("CK3/Effects/Bullet Trail Manager")]
    public class BulletTrailManager : MonoBehaviour
    {
        private static BulletTrailManager _instance = null;
        public static BulletTrailManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // AddComponent runs Awake immediately, which creates the dictionary and
                    // assigns _instance before this getter returns.
                    _instance =
                        new GameObject("BulletTrailManager").AddComponent<BulletTrailManager>();
                }
                return _instance;
            }
        }

        private Dictionary<GameObject, List<BulletTrail>> _trails;
            
        public BulletTrail GetBulletTrail(GameObject prefab)
        {
            BulletTrail trail;
            List<BulletTrail> list;
            if (!_trails.TryGetValue(prefab, out list))
            {
                trail = ((GameObject) Instantiate(prefab)).GetComponent<BulletTrail>();
                _trails.Add(prefab, new List<BulletTrail>(){ trail });
            }
            else
            {
                // Reuses the first inactive trail for this prefab and instantiates a new one only
                // when all of them are in use.
                trail = list.Find(tr => !tr.gameObject.activeSelf);

                if (trail == null)
                {
                    trail = ((GameObject) Instantiate(prefab)).GetComponent<BulletTrail>();
                    list.Add(trail);

                    _trails[prefab] = list;
                }
            }

            return trail;
        }

    	void Awake () 
    	{
    	    _trails = new Dictionary<GameObject, List<BulletTrail>>();

    	    _instance = this;
    	}

    	void Update () 
    	{
            if (_trails == null || _trails.Count == 0)
                return;
    	
    	    foreach (var list in _trails.Values)
    	    {
    	        foreach (BulletTrail bt in list)
    	        {
                    // Only active trails are advanced.
                    if (bt.gameObject.activeSelf)
                    {
                        bt.DoUpdate();
                    }
    	        }
    	    }

    	}

    	void OnDestroy()
    	{	    
    	    _trails = null;

    	    _instance = null;
    	}
    }
}
