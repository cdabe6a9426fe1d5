using System.Collections;
using UnityEngine;


/// <summary>
/// Component that allows the CoroutineManager to keep track of when Coroutines start and finish.
/// CoroutineManager expects this to be an extention of MonoBehaviour
/// </summary>
public class CoroutineComponent : MonoBehaviour
{
    #region Private Data
    
    // Need to know whether we're running a coroutine or not, and who is
    // calling it and what it is (not static -there's only ever one of each object)
    private bool    m_is_coroutine_running;
    /// <summary>
    /// Caller and name are part of the key CoroutineManager uses to find this component.
    /// </summary>
    private object  m_calling_object;
    private string  m_coroutine_name = string.Empty;
    #endregion

    #region Public Properties

    public object CallingObject
    {
        get { return m_calling_object; }
    }

    public bool IsCoroutineRunning
    {
        get { return m_is_coroutine_running; }
    }

    public string CoroutineName
    {
        get { return m_coroutine_name; }
    }

    #endregion

    #region Coroutine Methods

    /// <summary>
    /// Wraps the caller's coroutine so that completion is noticed and the slot is returned to the
    /// manager when it ends.
    /// </summary>
    private IEnumerator coroutine_wrapper( IEnumerator coroutine_result )
    {
        m_is_coroutine_running = true;

        // Wait for the result -return VALUE but ignore it
        yield return StartCoroutine( coroutine_result );

        // It's done!
        stop_coroutine_internal();
    }


    public bool start_coroutine( object calling_object, string coroutine_name, IEnumerator coroutine_return_value )
    { 
        // Keep track of who is calling this coroutine, before we return
        // whether it was started or not
        m_calling_object    = calling_object;
        m_coroutine_name    = coroutine_name;

        // The caller and name above are recorded even when the start is refused.
        if (m_is_coroutine_running)
        {
            return false;
        }

        StartCoroutine( coroutine_wrapper(coroutine_return_value) );
        return true;
    }


    /// <summary>
    /// Stops the coroutine, if it's running
    /// </summary>
    public void stop_coroutine()
    {
        if (!m_is_coroutine_running)
        {
            return;
        }

        // This also stops coroutine_wrapper, so its own release step never runs. The release is
        // done here instead.
        StopAllCoroutines();

        stop_coroutine_internal();
    }


    /// <summary>
    /// Stops the coroutine and updates the appropriate variables
    /// </summary>
    private void stop_coroutine_internal()
    {
        // Tell the CoroutineManager that this coroutine is complete
        // and the object is ready for reuse
        CoroutineManager.Instance.on_coroutine_complete(this);

        m_coroutine_name    = string.Empty;
        m_calling_object    = null;
        m_is_coroutine_running  = false;
    }

    #endregion
}
