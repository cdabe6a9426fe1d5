using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Centralized Coroutine management service.
/// Reduces code and provides some amount of coroutine information/state. A fixed number
/// can be created, which achieves the same performance as unity coroutines while making
/// the interface a little bit simpler.
/// </summary>
public class CoroutineManager : MonoBehaviour
{
    #region Public Constants 

    /// <summary>
    /// Name used both to find an existing object in the scene and to load the prefab from
    /// Resources.
    /// </summary>
    public const string COROUTINE_MANAGER_NAME          = "GlobalCoroutineManager";
    public const string COROUTINE_MANAGER_ASSET_DIRECTORY  = "Assets/Resources";
    public const string COROUTINE_MANAGER_ASSET_PATH    = "Assets/Resources/GlobalCoroutineManager.prefab";
    /// <summary>
    /// Not read by the code in this class. The pool size comes from the components on the prefab.
    /// </summary>
    public const int    NUM_COROUTINE_SLOTS             = 40;

    #endregion

    #region Private Data

    // All the coroutine Components used to execute coroutines
    private Queue<CoroutineComponent>   m_available_coroutines  = null;


    // Indicates which coroutineComponent is running the given coroutine
    private Dictionary<CoroutineInfoKey, CoroutineComponent> m_info_to_component = new Dictionary<CoroutineInfoKey, CoroutineComponent>();

    #endregion

    #region Instance Singleton Properties

    private static CoroutineManager s_instance = null;
    /// <summary>
    /// Lazily finds or creates the manager object, adds the component if it is missing, and keeps
    /// the object across scene loads.
    /// </summary>
    public  static CoroutineManager Instance
    {
        get
        {
            if (null == s_instance)
            {
                GameObject coroutine_manager_object = GameObject.Find( COROUTINE_MANAGER_NAME );
                if (null == coroutine_manager_object)
                {
                    // Create and instantiate the prefab
                    Object prefab = Resources.Load( COROUTINE_MANAGER_NAME );
                    coroutine_manager_object   = Instantiate(prefab) as GameObject;
                    coroutine_manager_object.name = COROUTINE_MANAGER_NAME;
                }

                s_instance = coroutine_manager_object.GetComponent<CoroutineManager>();

                if (s_instance == null)
                {
                    s_instance = coroutine_manager_object.AddComponent<CoroutineManager>();
                }

                // Preserve existance when scenes change
                DontDestroyOnLoad(coroutine_manager_object);
            }

            return s_instance;
        }
    }

    #endregion
    #region MonoBehavior Methods

    private void Awake()
    {
        // Setup all our coroutine slots, which are managed via a queue
        // Get all the coroutines attached to THIS game object, which are all
        // the attached CoroutineComponents
        m_available_coroutines = new Queue<CoroutineComponent>( GetComponents<CoroutineComponent>() );
    }

    #endregion

    #region Coroutine Management

    /// <summary>
    /// A coroutine is identified by owner plus name, so the same name can run at once under
    /// different owners.
    /// </summary>
    private struct CoroutineInfoKey
    {
        public object   m_owner;
        public string   m_coroutine_name;

        public CoroutineInfoKey(object owner, string coroutine_name)
        {
            m_owner = owner;
            m_coroutine_name = coroutine_name;
        }
    }

    private class CoroutineInfoKeyComparer : IEqualityComparer<CoroutineInfoKey>
    {
        public bool Equals(CoroutineInfoKey key1, CoroutineInfoKey key2)
        {
            if (key1.m_owner == key2.m_owner && key1.m_coroutine_name == key2.m_coroutine_name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public int GetHashCode(CoroutineInfoKey key)
        {
            // Both fields must be non-null, since GetHashCode is called on each of them.
            return (key.m_owner.GetHashCode() ^ key.m_coroutine_name.GetHashCode()).GetHashCode();
        }
    }


    public bool start_coroutine( object calling_object, string coroutine_name, IEnumerator coroutine_return_value )
    {
        CoroutineInfoKey key = new CoroutineInfoKey(calling_object, coroutine_name);
        // Starting an owner/name pair that is still tracked is refused and returns false.
        if (m_info_to_component.ContainsKey(key))
        {
            log_warning_internal("start_coroutine was already running coroutine " + coroutine_name);
            return false;
        }

        if (m_available_coroutines.Count == 0)
        {
            m_available_coroutines.Enqueue( gameObject.AddComponent<CoroutineComponent>() );
        }

        // There is an available coroutineComponent, Dequeue it and begin running the coroutine. Do
        // not need to EnQueue it because it is in use.
        CoroutineComponent coroutine_component = m_available_coroutines.Dequeue();

        // Track it so it can be removed later
        m_info_to_component.Add( new CoroutineInfoKey(calling_object, coroutine_name), coroutine_component );

        // The entry stays tracked until the component reports completion through
        // on_coroutine_complete.
        return coroutine_component.start_coroutine( calling_object, coroutine_name, coroutine_return_value );
    }


    public void stop_coroutine( object calling_object, string coroutine_name )
    {
        CoroutineComponent release_coroutine_component = null;

        CoroutineInfoKey key = new CoroutineInfoKey(calling_object, coroutine_name);
        if ( !m_info_to_component.TryGetValue( key, out release_coroutine_component ) )
        {
            log_debug_internal("Coroutine " + coroutine_name + " was not present in the dictionary when it was stopped");
            return;
        }

        release_coroutine_component.stop_coroutine();
    }


    /// <summary>
    /// Called by CoroutineComponent when the coroutine is complete. Upon calling this,
    /// the coroutine is ready for reuse.
    /// </summary>
    /// <param name="component">the CoroutineComponent which just finished</param>
    public void on_coroutine_complete(CoroutineComponent component)
    {
        // Remove from the dictionary and verify it existed
        bool was_present = m_info_to_component.Remove( new CoroutineInfoKey(component.CallingObject, component.CoroutineName) );
        if (!was_present)
        {
            // Didn't exist in the dictionary...?
            log_error_internal("CoroutineComponent " + component.CoroutineName + " was not present in the dictionary upon removal");
        }

        // Push to end of queue for reuse
        m_available_coroutines.Enqueue( component );
    }


    /// <summary>
    /// Stop all of the coroutines, regardless of the object which called it
    /// </summary>
    public void stop_all_coroutines()
    {
        // Restart the enumeration after each stop, as stopping removes the key-value pair from the dictionary
        while (m_info_to_component.Count > 0)
        {
            foreach (KeyValuePair<CoroutineInfoKey, CoroutineComponent> kvp in m_info_to_component)
            {
                kvp.Value.stop_coroutine();
                // Removing from a dictionary while enumerating it throws. So only the first entry
                // is stopped per pass, and enumeration starts again.
                break;
            }
        }
    }

    #endregion

    #region Logging

    private void log_debug_internal(string message)
    {
    }

    private void log_warning_internal(string message)
    {
    }

    private void log_error_internal(string message)
    {
    }

    #endregion
}
