/*
 * Holds an id, name and subModelType for a sub-model, with an IDisposable pattern whose cleanup
 * hooks are empty.
 */
using System;

namespace Lannodex;
public class CQmdSubModel : IDisposable
{
    public CQmdSubModel()
    {
        reset();
    }
	
    /// <summary>
    /// Clears id and name only; type keeps its current value, which is its default after
    /// construction.
    /// </summary>
    public void reset()
    {
        m_id = 0;
        m_name = "";
    }
	
	protected int m_id = 0;
	public int id
	{
		get { return m_id; }
		set { m_id = value; }
	}
	
	protected string m_name = "";
	public string name
	{
		get { return m_name; }
		set { m_name = value; }
	}
	
	protected subModelType m_type;
	public subModelType type
	{
		get { return m_type; }
		set { m_type = value; }
	}
	

	public void Dispose()
	{
		Dispose( true );
		GC.SuppressFinalize( this );
		GC.KeepAlive( this );
	}

	protected virtual void Dispose( bool inDisposing )
	{
		// Only one hook runs per call: DisposeManaged when true, as from Dispose(), or
		// DisposeUnmanaged when false.
		if ( inDisposing )
		{
		   DisposeManaged();
		}
		else
		{
		   DisposeUnmanaged();
		}
	}

	private void DisposeUnmanaged()
	{
	}

	private void DisposeManaged()
	{
	}
}
