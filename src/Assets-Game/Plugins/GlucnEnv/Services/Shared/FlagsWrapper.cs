/// <summary>
/// Keeps an enum's bits in one int, casting through object, so T must be an enum backed by int. Has
/// is true only when every bit of the mask is set; Set, Reset, Toggle and Clear change bits in
/// place.
/// </summary>
public class FlagsWrapper<T> where T : struct {
	private int iFlags;
	public FlagsWrapper(T flags) { iFlags = (int)(object)flags; }
	public FlagsWrapper(int flags) { iFlags = flags; }
	public FlagsWrapper(){ }
	public bool Has(T mask)
	{
		int iMask = (int)(object)mask;
		return (iFlags & iMask) == iMask;
	}
	public void Set(T mask) { iFlags |= (int)(object)mask;}
	public void Set(T mask, bool value) { if(value)Set(mask); else Reset(mask);}
	public void Reset(T mask) { int iMask = (int)(object)mask; iFlags &= ~iMask; }
	public void Toggle(T mask) { int iMask = (int)(object)mask; iFlags ^= iMask; }
	public T Get(){ return (T)(object)iFlags; }
	public void Clear(){ iFlags = 0; }
}
