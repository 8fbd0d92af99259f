/*
 * Base for script steps that act when Perform is called.
 */
using System;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
    public abstract class Action : Element
    {
        public abstract void Perform();
    }
}
