/*
 * Downloads one URI with UnityWebRequest inside a coroutine run by CoroutineManager, reporting
 * progress every frame and raising success, failure or hash-mismatch events. send starts the
 * coroutine. On completion the data must be non-empty and, when an MD5 was given, must match it
 * ignoring case. Failures go through on_failure, which either ends the request as Failed or
 * Canceled or disposes it and calls send again after a back-off wait. cancel only sets a flag that
 * the coroutine polls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class DownloadRequest
{
    /// <summary>
    /// The coroutine is registered under this name together with the request object, so on_failure
    /// can stop that same coroutine before a retry.
    /// </summary>
    protected const string CONNECT_COROUTINE_NAME = "connect_coroutine";
    protected static readonly YieldInstruction WAIT_FOR_END_OF_FRAME = new WaitForEndOfFrame();
	/// <summary>
	/// Retry n waits the nth entry; every retry past the fourth reuses the last one, 16 seconds.
	/// </summary>
	protected static readonly YieldInstruction[] WAIT_RETRY_INTERVALS = { new WaitForSeconds(4.0f), new WaitForSeconds(8.0f), new WaitForSeconds(12.0f), new WaitForSeconds(16.0f) };

    public enum RequestStatus
    {
        NotStarted = -1,
        Ongoing = 0,
        Succeeded = 1,
        Failed = 2,
        Canceled = 3
    }

    // Delegates
    public event Action<DownloadRequest> on_succeeded_event;
    public event Action<DownloadRequest> on_failed_event;
	public event Action<DownloadRequest, string> on_hash_failed_event; // The hash passed is the computed hash
    public event Action<float> on_progress_update_event;
	
    // What this system was instantiated with, and will not change throughout the lifetime of the download
    public string Uri { get; protected set; }
    public string MD5 { get; protected set; }

    // These variables act as the result of the download. Once a download has completed, these will contain their
    // information, as well as the status of the request.
    protected UnityWebRequest m_request;
    /// <summary>
    /// Keeps send from starting a second coroutine while one runs; cleared on success and at the
    /// start of on_failure.
    /// </summary>
    protected bool m_is_ongoing;
    protected bool m_cancel_requested;

    public byte[] Data { get; protected set; }
    public long ResponseCode { get; protected set; }
    public string ErrorMessage { get; protected set; }
    public RequestStatus Status { get; protected set; }
    public string Text
    {
        get
        {
            // Decodes the downloaded bytes as UTF-8 on every read; null until data has arrived.
            return Data != null ? Encoding.UTF8.GetString(Data, 0, Data.Length) : null;
        }
    }
    
    // Handling retries due to failures
    protected int m_num_retries;
    /// <summary>
    /// Counts failures so far and selects the back-off entry; it only ever increases.
    /// </summary>
    protected int m_retry_count;
    
    // Handling progress updates
    protected float m_progress;
    public float Progress {
        get {
            return m_progress;
        }
        protected set {
            m_progress = value;
            if (on_progress_update_event != null) {
                on_progress_update_event(m_progress);
            }
        }
    }

    /// <summary>
    /// With this constructor m_num_retries stays 0, so the first failure is final.
    /// </summary>
    public DownloadRequest(string uri, string md5 = null) 
    {
        this.Uri = uri;
        this.Status = RequestStatus.NotStarted;
        this.MD5 = md5;
    }

    public DownloadRequest(string uri, int num_retries, string md5 = null) : this(uri, md5) 
    {
        this.m_num_retries = num_retries;
    }

    public virtual void send() 
    {
        if (!m_is_ongoing)
        {
            m_is_ongoing = true;
            // A fresh UnityWebRequest is made on every call, including each retry, because the
            // previous one has been disposed.
            m_request = UnityWebRequest.Get(Uri);
            CoroutineManager.Instance.start_coroutine(this, CONNECT_COROUTINE_NAME, connect_coroutine());
        }
    }

    public void cancel() 
    {
        m_cancel_requested = true;
    }

    protected virtual IEnumerator connect_coroutine()
    {
        // Only retries wait, so the first attempt sends at once; a cancel made before a retry ends
        // it here without waiting.
        if (m_retry_count > 0)
        {
            if (m_cancel_requested)
            {
                this.on_failure("Canceled", true);
                yield break;
            }

            int index = m_retry_count - 1;
            if (WAIT_RETRY_INTERVALS.is_index_valid(index))
            {
                yield return WAIT_RETRY_INTERVALS[index];
            }
            else
            {
                yield return WAIT_RETRY_INTERVALS.last();
            }
        }

        m_request.Send();
        Status = RequestStatus.Ongoing;
        // Polls once per frame, so a cancel is noticed on the next frame and ends the request as
        // Canceled.
        while (!m_request.isDone)
        {
            if (m_cancel_requested)
            {
                this.on_failure("Canceled", true);
                yield break;
            }
            this.Progress = m_request.downloadProgress;
            yield return WAIT_FOR_END_OF_FRAME;
        }
        // Set to 1 so listeners always see a final full value, even if the last polled progress
        // was lower.
        this.Progress = 1.0f;

        ResponseCode = m_request.responseCode;
        if (m_request.isError)
        {
            on_failure(m_request.error, false);
        }
        else
        {
            // Data is captured before the request is disposed, so it stays readable after
            // completion.
            Data = m_request.downloadHandler.data;
            if (Data == null || Data.Length <= 0)
            {
                // An empty body counts as an ordinary failure and can be retried.
                on_failure("Received null or empty data", false);
                yield break;
            }
            
            if (!String.IsNullOrEmpty(MD5))
			{
				string computed_hash = CryptoUtilities.md5_hash(Data);
				if (String.Compare(computed_hash, MD5, StringComparison.OrdinalIgnoreCase) != 0)
				{
					// The hash event fires on each attempt that fails the hash, before on_failure
					// decides whether to retry.
					if (on_hash_failed_event != null)
					{
						on_hash_failed_event(this, computed_hash);
					}
					on_failure("Failed hash check", false);
					yield break;
				}
			}
            
            Status = RequestStatus.Succeeded;
			m_is_ongoing = false;
            invoke_on_succeeded_event();
            m_request.Dispose();
        }
    }

    protected virtual void on_failure(string error_message, bool is_canceled)
    {
		// Must be cleared before send on the retry path, or send would return without restarting.
		m_is_ongoing = false;
        // The post-increment compares the old count. With m_num_retries 2, the first and second
        // failures retry after 4 and 8 seconds and the third ends as Failed, three attempts in
        // all. A cancel bypasses the retry budget.
        if (is_canceled || m_retry_count++ >= m_num_retries)
        {
            ErrorMessage = error_message;
            Status = is_canceled ? RequestStatus.Canceled : RequestStatus.Failed;
            invoke_on_failed_event();
            m_request.Dispose();
        }
        else
        {
            // on_failure runs inside the coroutine; stopping it by name here lets the coroutine
            // started by send take over that name.
            CoroutineManager.Instance.stop_coroutine(this, CONNECT_COROUTINE_NAME);
            m_request.Dispose();
            send();
        }
    }

    protected virtual void invoke_on_succeeded_event()
    {
        if (on_succeeded_event != null) 
        {
            on_succeeded_event(this);
        }
    }

    protected virtual void invoke_on_failed_event()
    {
        if (on_failed_event != null) 
        {
            on_failed_event(this);
        }
    }
}
