/*
 * Holds a float setting with bounds and a step size; it is changed in steps and can be read as a
 * float, an int or a bool.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class PrototypeParameter
    {
        public readonly float MinValue;
        public readonly float MaxValue;
        public readonly float Step;

        public float Value;

        public PrototypeParameter(float min, float max, float step, float defValue)
        {
            MinValue = min;
            MaxValue = max;
            Step = step;
            Value = defValue;
        }

        public PrototypeParameter(PrototypeParameter parameter)
        {
            MinValue = parameter.MinValue;
            MaxValue = parameter.MaxValue;
            Step = parameter.Step;
            Value = parameter.Value;
        }

        public void IncreaseValue()
        {
            // Clamped to MaxValue: with min 0, max 1 and step 0.3, a value of 0.9 becomes 1.2 and
            // is stored as 1.
            Value += Step;

            if (Value > MaxValue)
            {
                Value = MaxValue;
            }
        }

        public void DecreaseValue()
        {
            // Clamped to MinValue in the same way.
            Value -= Step;

            if (Value < MinValue)
            {
                Value = MinValue;
            }
        }
        
        public int IntValue()
        {
            // The cast truncates toward zero, so 1.9 gives 1 and -0.5 gives 0.
            return (int)Value;
        }

        public bool BoolValue()
        {
            return IntValue() == 1; // equal to 1 is true, otherwise is false
        }
    }
}
