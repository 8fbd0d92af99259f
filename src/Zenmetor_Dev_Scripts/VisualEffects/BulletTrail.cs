/*
 * Line-renderer trail with two modes. Blink shows it, fades its alpha linearly to zero over
 * m_trailTime and then deactivates it; Show leaves it visible until Hide. An owner must call
 * DoUpdate each frame while the trail is active. Subclasses change the geometry through DoBlink
 * and GetVertexCount.
 */
using UnityEngine;

public class BulletTrail : MonoBehaviour 
{
	public float m_trailTime;
	
	protected LineRenderer _lineRenderer;
	protected float _trailTimeLeft = 0.0f;
	protected Color _alphaColor = Color.white;


    public void Blink(Vector3 firstPoint, Vector3 lastPoint)
    {
        DoBlink(firstPoint, lastPoint);

        _trailTimeLeft = m_trailTime;
        gameObject.SetActive(true);
    }

    public void Show(Vector3 posFrom, Vector3 posTo)
    {
        DoBlink(posFrom, posTo);

        // A negative time makes DoUpdate return at once, so the trail stays fully opaque.
        _trailTimeLeft = -1;
        gameObject.SetActive(true);
    }

    public void SetPos(Vector3 posFrom, Vector3 posTo)
    {
        _lineRenderer.SetPosition(0, posFrom);
        _lineRenderer.SetPosition(1, posTo);
    }

	protected void SetAlpha(float alpha)
	{
		_alphaColor.a = alpha;
		UpdateAlpha();
	}
	
	protected virtual void DoAwake(){}

	protected virtual void DoBlink(Vector3 firstPoint, Vector3 lastPoint)
	{		
		SetPos(firstPoint, lastPoint);

		SetAlpha(1);
	}	
	
	protected virtual int GetVertexCount() { return 2; }
	
	protected virtual void UpdateAlpha()
	{
		_lineRenderer.SetColors(_alphaColor, _alphaColor);
	}
		
	public virtual void DoUpdate()
	{
		// This check also catches an m_trailTime of zero or less, in which case Blink behaves like
		// Show.
		if (_trailTimeLeft <= 0)
		{
			return;
		}
		_trailTimeLeft -= Time.deltaTime;
		if (_trailTimeLeft <= 0)
		{
			Hide();
		}
		else
		{
			// Alpha is the remaining fraction: 0.2 seconds left of 0.5 gives 0.4.
			SetAlpha(_trailTimeLeft / m_trailTime);
		}
	}
	
    void Awake()
    {
        _lineRenderer = gameObject.GetComponent<LineRenderer>();
        // The vertex count comes from the virtual GetVertexCount, so subclasses fix their point
        // count here.
        _lineRenderer.SetVertexCount(GetVertexCount());
        DoAwake();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
