using UnityEngine;
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;

/// <summary>
/// The NetworkStateManager is the authority for the current network connection status.
/// The current implementation performs a very rudimentary connection test every 10 seconds
/// by performing an asynchronous connect to an IP address resolved from an NTP server hostname.
/// 
/// It is also used to query the network date from an NTP time server.
/// </summary>


public class NetworkStateManager : MonoBehaviour {

#region Nested Classes

    /// <summary>
    /// Per-request state for one socket attempt. Flag starts at 0; the receive callback and the
    /// timeout each try to claim it with Interlocked, so only one of them finishes the request.
    /// </summary>
    public class NetworkObject {
	    public Socket Socket;
        public byte[] Data;
        public int Flag;
        public bool IsConnectTest;
    }

#endregion

#region Constants and Static Variables

	private const string MANAGER_OBJECT_NAME = "NetworkStateManager";

	private const float DNS_QUERY_POLL_SECS = 600.0f;
	private const float DNS_QUERY_UNINITIALIZED_POLL_SECS = 10.0f;

	private const float CONNECTION_TEST_POLL_SECS = 10.0f;
	private const float CONNECTION_TEST_UNINITIALIZED_POLL_SECS = 1.0f;

	private const float NTP_DATA_POLL_SECS = 0.5f;

	/// <summary>
	/// Milliseconds before an unanswered receive is abandoned; it is passed to
	/// System.Threading.Timer as a one-shot due time.
	/// </summary>
	private const int TIMEOUT = 3000;
	/// <summary>
	/// An NTP message is 48 bytes. Requests and replies both use this size.
	/// </summary>
	private const int NTP_MESSAGE_SIZE = 48;
	private const int SOCKET_BUFFER_SIZE = 1024;
	/// <summary>
	/// The standard NTP UDP port.
	/// </summary>
	private const int UDP_PORT_NUMBER = 123;
	private const int FLAG_RECEIVED = 1;
	private const int FLAG_TIMEOUT = 2;
	/// <summary>
	/// The server's transmit timestamp starts at byte 40 of the reply: 4 bytes of seconds, then 4
	/// bytes of fraction, both big-endian.
	/// </summary>
	private const byte SERVER_OFFSET = 40;

	private static readonly string[] NTP_SERVERS = new string[]{
		"2.pool.ntp.org",
		"pool.ntp.org",
		"0.pool.ntp.org",
		"1.pool.ntp.org",
		"3.pool.ntp.org"
	};

	/// <summary>
	/// These are cached once so the coroutines do not allocate a new wait object on every loop.
	/// </summary>
	private static readonly WaitForSeconds DNS_QUERY_POLL_YIELD = new WaitForSeconds(DNS_QUERY_POLL_SECS);
	private static readonly WaitForSeconds DNS_QUERY_UNINITIALIZED_POLL_YIELD = new WaitForSeconds(DNS_QUERY_UNINITIALIZED_POLL_SECS);
	private static readonly WaitForSeconds CONNECTION_TEST_POLL_YIELD = new WaitForSeconds(CONNECTION_TEST_POLL_SECS);
	private static readonly WaitForSeconds CONNECTION_TEST_UNINITIALIZED_POLL_YIELD = new WaitForSeconds(CONNECTION_TEST_UNINITIALIZED_POLL_SECS);
	private static readonly WaitForSeconds NTP_DATA_POLL_YIELD = new WaitForSeconds(NTP_DATA_POLL_SECS);

	private static NetworkStateManager s_instance = null;
	private static Timer s_timer = null;
	private static byte[] s_ntp_data = null;
	private static DateTime s_network_date;

	private static string s_current_ntp_hostname = string.Empty;
	private static int s_current_ntp_hostname_index = 0;
	private static int s_current_ip_address_index = 0;
	private static int s_failures = 0;

	private static bool s_connection_test_in_progress = false;
	private static bool s_dns_query_in_progress = false;

	private static bool s_currently_connected = false;
	private static bool s_previously_connected = false;
	private static bool s_ever_queried_dns_successfully = false;

	/// <summary>
	/// Guards s_hostname_to_address_mapping and the lists inside it. DNS and socket callbacks may
	/// complete off the main thread.
	/// </summary>
	private static object s_address_mapping_lock_object = new object();
	private static Dictionary<string, List<IPAddress>> s_hostname_to_address_mapping = new Dictionary<string, List<IPAddress>>();

#endregion

#region Variables

	public static event Action<DateTime> on_date_set_event = null;
	private Action<bool> on_connected_event;

#endregion

#region Properties

	/// <summary>
	/// Adding a handler goes through Instance, so subscribing creates the manager if it does not
	/// exist yet. Removing never creates one.
	/// </summary>
	public static event Action<bool> OnConnectedEvent {
		add {
			Instance.on_connected_event += value;
		}
		remove {
			if (s_instance != null) {
					s_instance.on_connected_event -= value;
			}
		}
	}

	// Enforce the use of a single instance
	private static NetworkStateManager Instance {
		get {
			if (s_instance == null) {
				// Find a pre-existing instance of the class
				s_instance = FindObjectOfType<NetworkStateManager>();
				if (s_instance == null) {
					// If none was previously found, create a new one
					GameObject game_object = new GameObject(MANAGER_OBJECT_NAME);
					s_instance = game_object.AddComponent<NetworkStateManager>();
				}
				// Keeps the manager and its coroutines alive across scene loads.
				DontDestroyOnLoad(s_instance.gameObject);
			}
			return s_instance;
		}
	}

	public static bool isConnected {
		get {
			return s_currently_connected;
		}
	}

#endregion

#region Unity

	private void Start() {
		// If we've already got an initialized version of this instance, destroy this and return
		if (s_instance != null && s_instance != this) {
			// This destroys only the duplicate component, not its GameObject.
			Destroy(this);
			return;
		}
		// Connection tests always start from the first host after launch.
		s_current_ntp_hostname = NTP_SERVERS[0];
		StartCoroutine(continuous_dns_query_coroutine());
		StartCoroutine(continuous_connection_test_coroutine());
		// Subscribing here also creates the SessionManager instance if none exists yet.
		SessionManager.OnApplicationResumeEvent += application_resume_event_listener;
	}

#endregion

#region Coroutines

	/// <summary>
	/// Runs on the main thread, so handlers are never invoked from a socket callback. It fires only
	/// when the state differs from the last reported one.
	/// </summary>
	private void check_connection_changed() {
		if (on_connected_event != null && s_previously_connected != s_currently_connected) {
			on_connected_event(s_currently_connected);
		}
		s_previously_connected = s_currently_connected;
	}

    /// <summary> Periodically query the DNS for IP addresses to use when testing
	/// the connection. Note that we query a single DNS entry and use the IP
    /// addresses it provides. This may or may not be the root DNS entry. </summary>
	private IEnumerator continuous_dns_query_coroutine() {
		// This index is separate from s_current_ntp_hostname_index. Each query moves to the next
		// host, so until one succeeds, all five hosts are tried 10 s apart. After a success,
		// queries run every 600 s.
		int hostname_index = 0;
		while (true) {
			// Skipped while a query is pending. on_dns_query_complete clears the flag on every
			// path it reaches.
			if (!s_dns_query_in_progress) {
				s_dns_query_in_progress = true;
				query_dns_for_ip_addresses(NTP_SERVERS[hostname_index]);
				hostname_index = wrap(hostname_index + 1, 0, NTP_SERVERS.Length-1);
			}
			if (s_ever_queried_dns_successfully) {
				yield return DNS_QUERY_POLL_YIELD;
			} else {
				yield return DNS_QUERY_UNINITIALIZED_POLL_YIELD;
			}
		}
	}

	/// <summary> Periodically test a connection to our network server. </summary>
	private IEnumerator continuous_connection_test_coroutine() {
		while (true) {
			// No test runs until some host has a resolved address list.
			if (!s_ever_queried_dns_successfully) {
				yield return CONNECTION_TEST_UNINITIALIZED_POLL_YIELD;
				continue;
			}
			if (!s_connection_test_in_progress) {
				// Each test starts with zero failures so that retry can walk every address of the
				// current host.
				s_failures = 0;
				s_connection_test_in_progress = true;
                connect_async(true);
            }
			yield return CONNECTION_TEST_POLL_YIELD;
			// The change is checked only after the wait, so a new result can reach listeners up to
			// 10 s late.
			check_connection_changed();
		}
	}

    /// <summary> Upon resume, notify listeners if the connection status has changed. </summary>
    private void application_resume_event_listener(bool should_start_new_session) {
		// Reports any status change the coroutine has not reported yet.
		check_connection_changed();
    }

#endregion

#region Static Methods

	/// <summary> Currently, this is the only supported way to stop any in-progress
	/// connection test, and allow new tests to proceed. </summary>
	public static void stop() {
		dispose_timer();
		s_connection_test_in_progress = false;
	}

    /// <summary> Call this to query the NTP server. </summary>
	public static void query_network_date() {
		Debug.Log("NetworkStateManager: Querying date from NTP server...");
		// Refuses when offline, or when a test or query already holds
		// s_connection_test_in_progress.
		if (!isConnected || s_connection_test_in_progress) {
			Debug.Log(string.Format("NetworkStateManager: {0} ", isConnected ? "Request already in progress!" : "Cannot contact server without network access."));
			// if we've queried the date before, use the earlier query.
			if (s_network_date != new DateTime()) {
				Debug.Log(string.Format("NetworkStateManager: Returning last received date of: {0} {1} ", s_network_date.ToLongDateString(), s_network_date.ToLongTimeString()));
				if (on_date_set_event != null) {
					on_date_set_event(s_network_date);
				}
			}
			return;
		}
		// Cleared so the poll coroutine waits for a fresh reply instead of reusing an old one.
		s_ntp_data = null;
		s_failures = 0;
		// Set before connecting. It blocks the periodic test, and it keeps poll_data_coroutine
		// looping until stop clears it.
		s_connection_test_in_progress = true;
		connect_async();
		Instance.StartCoroutine(poll_data_coroutine());
	}

#endregion

#region DNS Query To Register Hostname <=> List of IP Addresses

	/// <summary> Query for IP addresses using DNS. </summary>
	private static void query_dns_for_ip_addresses(string hostname) {
		// Register the hostname/ip address pair, if it doesn't exist already.
		lock (s_address_mapping_lock_object) {
			// The entry is created before the async query so the callback can always find it.
			if (!s_hostname_to_address_mapping.ContainsKey(hostname)) {
				s_hostname_to_address_mapping[hostname] = new List<IPAddress>();
			}
		}
		try {
            // The hostname travels as the async state so the callback knows which list to fill.
            Dns.BeginGetHostAddresses(hostname, on_dns_query_complete, hostname);
		} catch (Exception exception) {
            Debug.Log("NetworkStateManager: query_dns_for_ip_addresses: Exception encountered: " + exception);
		}
	}

	/// <summary> Callback when a DNS query completes successfully. </summary>
	private static void on_dns_query_complete(IAsyncResult async_result) {
        string hostname = async_result.AsyncState as string;
        try {
			// Get the IP addresses from the NTP server
			lock (s_address_mapping_lock_object) {
				List<IPAddress> ip_addresses;
				if (!s_hostname_to_address_mapping.TryGetValue(hostname, out ip_addresses)) {
					// This should never happen - we insert it before we start the query.
					Debug.LogError(string.Format("NetworkStateManager: on_dns_query_complete: Dictionary doesn't contain an entry for '{0}', this shouldn't be possible!", hostname));
					s_dns_query_in_progress = false;
					return;
				}

				// Throws if resolution failed. The exception is caught below, and the in-progress
				// flag is still cleared.
				var addresses = Dns.EndGetHostAddresses(async_result);

				// An empty answer leaves the previous address list unchanged.
				if (addresses.Length == 0) {
					Debug.Log(string.Format("NetworkStateManager: on_dns_query_complete: Hostname: {0}, 0 IP addresses returned", hostname));
					s_dns_query_in_progress = false;
					return;
				}

				ip_addresses.Clear();
				ip_addresses.AddRange(addresses);
				// Sort the IP addresses by IP v6, then IP v4
				ip_addresses.Sort((IPAddress x, IPAddress y) => {
					if (x.AddressFamily == y.AddressFamily) {
						return 0;
					}
					// If x is v6 and y is not, return x first
					if (x.AddressFamily == AddressFamily.InterNetworkV6) {
						return -1;
					}
					return 1;
				});
			}
			// Never cleared once set. It switches both coroutines to their long intervals.
			s_ever_queried_dns_successfully = true;
        } catch (Exception exception) {
            Debug.Log("NetworkStateManager: on_dns_query_complete: Exception encountered: " + exception);
        }
		s_dns_query_in_progress = false;
	}

#endregion

#region Connection Test

	/// <summary> Connect to the server asynchronously. </summary>
    private static void connect_async(bool is_connect_test = false) {
		// Examine whether we have DNS entries for our target
		IPAddress address = null;
		lock (s_address_mapping_lock_object) {
			List<IPAddress> ip_addresses;
			// The current host has not been queried yet. The test moves to the next host and ends
			// without a result.
			if (!s_hostname_to_address_mapping.TryGetValue(s_current_ntp_hostname, out ip_addresses)) {
				cycle_to_next_ntp_hostname();
				s_connection_test_in_progress = false;
				return;
			}
			
			if (ip_addresses == null || ip_addresses.Count == 0 || !ListExtensions.is_index_valid(ip_addresses, s_current_ip_address_index)) {
				// Continuously test the connection - if we don't have a DNS entry, clear ourselves.
				cycle_to_next_ntp_hostname();
				s_connection_test_in_progress = false;
				return;
			}
			address = ip_addresses[s_current_ip_address_index];
		}
		var network_object = new NetworkObject();
        try {
			network_object.IsConnectTest = is_connect_test;
			network_object.Data = new byte[NTP_MESSAGE_SIZE];
			// Only IPv4 and IPv6 sockets are created. Any other family counts as a failed address
			// and moves on to the next one.
			if (address.AddressFamily != AddressFamily.InterNetworkV6 && address.AddressFamily != AddressFamily.InterNetwork) {
				// This is an error - the address family for the IPAddress isn't supported by our sockets.
				Debug.LogError(string.Format("NetworkStateManager: IP address is neither IPv6 nor IPv4 - this shouldn't be possible! Hostname {0}, Address: {1}, AddressFamily: {2}",
					s_current_ntp_hostname, address, address.AddressFamily));
				on_failure();
				retry(is_connect_test);
				return;
			}
            // Connecting a UDP socket sends nothing. A connection test therefore succeeds when a
            // local route exists, without any reply from the server.
            network_object.Socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            network_object.Socket.SendBufferSize = SOCKET_BUFFER_SIZE;
            network_object.Socket.BeginConnect(address, UDP_PORT_NUMBER, on_connect_complete, network_object);

        } catch (Exception exception) {
            on_socket_exception(exception, network_object);
        }
    }

	/// <summary> Callback when a socket connect asynchronously completes. </summary>
    private static void on_connect_complete(IAsyncResult async_result) {
        try {
            var network_object = async_result.AsyncState as NetworkObject;
            // The receive buffer is sized before EndConnect, so it is in place before the request
            // is sent.
            network_object.Socket.ReceiveBufferSize = SOCKET_BUFFER_SIZE;
            network_object.Socket.EndConnect(async_result);
			// Written from the callback thread. check_connection_changed publishes it later on the
			// main thread.
			s_currently_connected = network_object.Socket.Connected;
			if (network_object.IsConnectTest) {
				// This is a connection test, so we're done.
				close_socket(network_object);
				stop();
				return;
			}
            var time_data = new byte[NTP_MESSAGE_SIZE];
            // Only the first byte of the request is set; the other 47 stay zero.
            time_data[0] = 0x1B;
            network_object.Socket.BeginSend(time_data, 0, NTP_MESSAGE_SIZE, SocketFlags.None, on_send_complete, network_object);

        } catch (Exception exception) {
            on_socket_exception(exception, async_result.AsyncState as NetworkObject);
        }
    }

	/// <summary> Callback when a socket send asynchronously completes. </summary>
    private static void on_send_complete(IAsyncResult async_result) {
        try {
            var network_object = async_result.AsyncState as NetworkObject;
            // The reply is read straight into network_object.Data.
            async_result = network_object.Socket.BeginReceive(network_object.Data, 0, NTP_MESSAGE_SIZE, SocketFlags.None, on_receive_complete, network_object);
            if (!async_result.IsCompleted) {
				// Only one timeout timer exists at a time, so any earlier one is disposed first.
				dispose_timer();
                // One-shot timer: fires once after TIMEOUT ms and never repeats.
                s_timer = new Timer(on_timeout, network_object, TIMEOUT, Timeout.Infinite);    
            }
        } catch (Exception exception) {
           on_socket_exception(exception, async_result.AsyncState as NetworkObject);
        }
    }

	/// <summary> Callback when a socket receive asynchronously completes. </summary>
    private static void on_receive_complete(IAsyncResult asyncResult) {
        try {
            var network_object = asyncResult.AsyncState as NetworkObject;
			// Returns if the timeout already claimed this request.
			if (Interlocked.CompareExchange(ref network_object.Flag, FLAG_RECEIVED, 0) != 0) {
				return;
			}
			var received_bytes = network_object.Socket.EndReceive(asyncResult);
            if (received_bytes < NTP_MESSAGE_SIZE) {
				// The claim is released so the timeout can still fire while the rest of the 48
				// bytes is awaited. The next read continues at offset received_bytes.
				Interlocked.Exchange(ref network_object.Flag, 0);
				network_object.Socket.BeginReceive(network_object.Data, received_bytes, NTP_MESSAGE_SIZE-received_bytes, SocketFlags.None, on_receive_complete, network_object);
			} else {
                // Must be set before stop(). Otherwise the poll loop could see the flag cleared
                // and the data still null, and exit without parsing.
                s_ntp_data = network_object.Data;
                network_object.Socket.Shutdown(SocketShutdown.Both);
                network_object.Socket.Close();
				// Also disposes the timer so it cannot fire after success.
				stop();
			}
		} catch (Exception exception) {
            on_socket_exception(exception, asyncResult.AsyncState as NetworkObject);
        }
	}

	/// <summary> Callback when a socket exception occurs. </summary>
    private static void on_socket_exception(Exception exception, NetworkObject network_object) {
		on_failure(network_object);
		// An unreachable network ends the attempt and marks the state disconnected. Every other
		// error moves on to the next address.
		if (exception is SocketException && (exception as SocketException).SocketErrorCode == SocketError.NetworkUnreachable) {
			Debug.Log("NetworkStateManager: Network is unreachable");
			// If we can't reach the network, we should dispose the timer and stop making calls
			s_currently_connected = false;
			stop();
		} else {
			Debug.Log("NetworkStateManager: on_socket_exception: " + exception.ToString());
			retry(network_object.IsConnectTest);
		}
    }

    /// <summary> Retry a by connecting to a different IP address. </summary>
	private static void retry(bool is_connect_test) {
		// Retry with a different IP address.
		int count = 0;
		// Counts the current host's addresses; the count is 0 if the host has none.
		lock (s_address_mapping_lock_object) {
			List<IPAddress> ip_addresses;
			if (s_hostname_to_address_mapping.TryGetValue(s_current_ntp_hostname, out ip_addresses)) {
				count = ip_addresses.Count;
			}
		}
		// Each address gets one attempt. Example with 3 addresses starting at index 1: 2, then 0,
		// and at the third failure (3 < 3 is false) the next host is chosen. A count of 0 always
		// takes the else branch, which also keeps wrap away from an empty range.
		if (s_failures < count) {
            s_current_ip_address_index = wrap(s_current_ip_address_index + 1, 0, count - 1);
			connect_async(is_connect_test);
		} else {
			cycle_to_next_ntp_hostname();
			stop();
		}
	}

    /// <summary> Cycles to the next ntp hostname and resets to the first IP address
	/// for that connection. </summary>
	private static void cycle_to_next_ntp_hostname() {
		// Shared by connect_async and retry. It also resets the address index and failure count
		// for the new host.
		s_current_ntp_hostname_index = wrap(s_current_ntp_hostname_index + 1, 0, NTP_SERVERS.Length-1);
        s_current_ntp_hostname = NTP_SERVERS[s_current_ntp_hostname_index];
        s_current_ip_address_index = 0;
        s_failures = 0;
    }

	/// <summary> Callback when a timeout occurs. </summary>
	private static void on_timeout(object obj) {
        var network_object = obj as NetworkObject;
		if (Interlocked.CompareExchange(ref network_object.Flag, FLAG_TIMEOUT, 0) != 0) {
			return;
		}
        dispose_timer();
		on_failure(network_object);
		stop();
	}

	/// <summary> Update internal variables to reflect a failure. </summary>
	private static void on_failure(NetworkObject network_object = null) {
		s_failures++;
		close_socket(network_object);
	}

	/// <summary> Close the given NetworkObject's socket if it's not null. </summary>
	private static void close_socket(NetworkObject network_object) {
        if (network_object == null || network_object.Socket == null) {
			return;
		}
        try {
			// Shutdown is only called while connected. Close and shutdown errors are logged and
			// swallowed.
			if (network_object.Socket.Connected) {
				network_object.Socket.Shutdown(SocketShutdown.Both);
			}
			network_object.Socket.Close();
		} catch (Exception e) {
			Debug.Log("NetworkStateManager: close_socket: " + e.ToString());
		}
	}

	/// <summary> Disposes the timer if it's not null. </summary>
	private static void dispose_timer() {
		if (s_timer != null) {
			s_timer.Dispose();
			s_timer = null;
		}
	}

#endregion

#region NTP Date Parsing

	/// <summary> While the server data is null and the query is in progress, wait NTP_DATA_POLL_SECS (using
	/// Unity's yield return internal to this scope) and poll to determine whether
	/// the server data has been updated. </summary>
	private static System.Collections.IEnumerator poll_data_coroutine() {
		// wait until we've got the server date, or the query has ended without it
		while (s_ntp_data == null && s_connection_test_in_progress) {
			yield return NTP_DATA_POLL_YIELD;
		}
		
		// parse the data
		if (s_ntp_data != null && parse_ntp_data() && on_date_set_event != null) {
			on_date_set_event(s_network_date);
		}
	}

	/// <summary> Parse NTP data into a DateTime object; false when the data is empty. </summary>
	private static bool parse_ntp_data() {
		// Check whether the data variable is uninitialized
		var empty_data = true;
		// An all-zero reply is rejected and no date is produced.
		for(int i = 0; i < NTP_MESSAGE_SIZE; ++i) {
			if (s_ntp_data[i] != 0) {
				empty_data = false;
				break;
			}
		}
		if (empty_data) {
			Debug.Log("NetworkStateManager: s_ntp_data is empty!");
			return false;
		}

		// Parse the received data and output it in a single number
		var int_part = ((ulong)s_ntp_data[SERVER_OFFSET] << 24 | (ulong)s_ntp_data[SERVER_OFFSET+1] << 16 | (ulong)s_ntp_data[SERVER_OFFSET+2] << 8 | s_ntp_data[SERVER_OFFSET+3]);
        var frac_part = ((ulong)s_ntp_data[SERVER_OFFSET+4] << 24 | (ulong)s_ntp_data[SERVER_OFFSET+5] << 16 | (ulong)s_ntp_data[SERVER_OFFSET+6] << 8 | s_ntp_data[SERVER_OFFSET+7]);
        // Seconds since 1900-01-01 UTC, plus the fraction in units of 2^-32 s. Example: seconds 1
        // and fraction 0x80000000 give 1000 + 500 = 1500 ms. Both products fit in a ulong.
        var milliseconds = (int_part * 1000) + ((frac_part * 1000) / 0x100000000);

		// Save the timestamp
		s_network_date = new DateTime(1900, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		s_network_date = s_network_date.AddMilliseconds(milliseconds);
		// Cleared so the next query waits for new data.
		s_ntp_data = null;
        Debug.Log("NetworkStateManager: Server date is " + s_network_date.ToLongDateString() + " " + s_network_date.ToLongTimeString());
		return true;
    }
#endregion

#region Utilities

	/// <summary> Wraps the given value inclusively between min and max. </summary>
	private static int wrap(int value, int min, int max) {
		// Requires max >= min; max = min - 1 gives range 0 and divides by zero. Examples: wrap(5,
		// 0, 4) = 0 and wrap(-1, 0, 4) = 4.
		var range = max - min + 1;
		if (value < min) {
			value += range * ((min - value) / range + 1);
		}
		return min + (value - min) % range;
	}
#endregion
}
