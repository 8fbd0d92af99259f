/*
 * Builds a Unity AnimationCurve from curve_data the first time Curve is read, then reuses it.
 */
using System;
using UnityEngine;
using Services;

namespace Zenmetor.ContractKiller3.Model
{
    public class CurveRef : EntityRef
    {
        public string curve_data;
        private AnimationCurve _curve;

        public AnimationCurve Curve
        {
            get
            {
                return _curve ?? ( _curve = GetAnimationCurve() );
            }
        }

        private AnimationCurve GetAnimationCurve()
        {
            AnimationCurve animationCurve = new AnimationCurve();
            // The format is "time,value" pairs separated by semicolons. For example, "0,1;0.5,2"
            // gives keys (0,1) and (0.5,2). A trailing semicolon or a pair without a comma makes
            // parsing throw.
            string[] keyframeStrs = curve_data.Split(new char[] { ';' });
            foreach( string k in keyframeStrs )
            {
                var fields = k.Split( new char[] { ',' } );
                float time = float.Parse( fields[0].Trim(), System.Globalization.CultureInfo.InvariantCulture );
                float value = float.Parse( fields[1].Trim(), System.Globalization.CultureInfo.InvariantCulture );

                animationCurve.AddKey( new Keyframe( time, value ) );
            }
            return animationCurve;
        }
    }
}
