/*
 * Builds a Facebook user record from parsed hashtables. load_user reads the id, names and picture
 * URL, taking each from whichever of several alternative keys is present, and maps app ids to this
 * user's ids for those apps. load_user_data later fills in the last played time, the invitee list
 * and four app-request tallies from a second hashtable. The picture starts as the manager's
 * default image. Assigning Picture raises on_picture_updated_event, while fail_picture_load raises
 * the failure event instead.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * Common FB user data container.
 */
public class GCFacebookFriend  
{	
	// in case we don't get a results
	public const string DEFAULT_USER_NAME 		= "Unknown User";	
	
	// keys for expected data from hashtables
	protected const string ID_KEY 				= "id";
	protected const string APP_KEY 				= "app";
	protected const string UID_KEY 				= "uid";
	protected const string FULL_NAME_KEY 		= "name";
	protected const string FIRST_NAME_KEY 		= "first_name";
	protected const string LAST_NAME_KEY 		= "last_name";
	protected const string PIC_KEY 				= "pic";
	protected const string PIC_SQUARE_KEY 		= "pic_square";
	protected const string PICTURE_KEY			= "picture";
	protected const string URL_KEY				= "url";
	protected const string DEFAULT_IMAGE_KEY	= "is_silhouette";
	protected const string DATA_KEY				= "data";
	protected const string BUSINESS_IDS_KEY = "ids_for_business";
	/// <summary>
	/// In parse_app_request_total this key names the entry that holds the sum of all per-request
	/// counts.
	/// </summary>
	protected const string APP_REQUEST_TALLY_KEY = "data";
	
	public GCFacebookFriend(Hashtable user)
	{
		load_user(user);
	}
	
	public event System.Action<Texture2D> on_picture_updated_event;
	public event System.Action<string> on_picture_load_failed_event;
	
    /// <summary>
    /// Returns the Id for the user on Facebook.
    /// </summary>
    public string Id { get; protected set; }
	
	/// <summary>
	/// Maps an app id to this user's id for that app, filled from ids_for_business entries whose id
	/// differs from Id.
	/// </summary>
	public Dictionary<string,string> SecondaryIds { get; protected set; }
	
	/// <summary>
    /// Returns the ful Name for the user on Facebook.
    /// </summary>
    public string FullName { get; protected set; }
	
    /// <summary>
    /// Returns the first Name for the user on Facebook.
    /// </summary>
    public string FirstName { get; protected set; }
	
    /// <summary>
    /// Returns the last Name for the user on Facebook.
    /// </summary>
    public string LastName { get; protected set; }
	
    /// <summary>
    /// The URL for this users profile picture.
    /// </summary>
    public string PictureURL { get; protected set; }
	
	public bool HasDefaultPicture { get; protected set; }
		
	public DateTime LastPlayedTime { get; protected set; }
	public List<string> FriendsInvited { get; protected set; }
	
	public Dictionary<string,int> TotalAppRequestsSent { get; protected set; }
	public Dictionary<string,int> RecentAppRequestsSent { get; protected set; }
	public Dictionary<string,int> TotalAppRequestsAccepted { get; protected set; }
	public Dictionary<string,int> RecentAppRequestsAccepted { get; protected set; }
	
	public WWW Loader { get; set; }
	
	Texture2D m_picture;
	public Texture2D Picture 
	{ 
		get
		{
			return m_picture;
		} 
		set
		{
			// Every assignment raises the update event, even when the same texture is assigned
			// again.
			m_picture = value;
			
			if ( on_picture_updated_event != null )
				on_picture_updated_event (m_picture);
		} 
	}

	public bool PictureLoaded
	{
		get
		{
			// True once Picture holds anything other than the manager's default image, null
			// included.
			return m_picture != GCFacebookManager.Instance.DefaultUserImage;
		}
	}
	
	public void load_user(Hashtable user)
	{
		// A null table leaves every property as it was, so the collections stay null if the
		// constructor was given null.
		if ( user == null )
			return;
		
		// The collections are recreated on each call, so reloading discards earlier secondary ids,
		// invitees and tallies.
		SecondaryIds = new Dictionary<string, string>();
		LastPlayedTime = new DateTime();
		FriendsInvited = new List<string>();
		TotalAppRequestsSent = new Dictionary<string, int>();
		RecentAppRequestsSent = new Dictionary<string, int>();
		TotalAppRequestsAccepted = new Dictionary<string, int>();
		RecentAppRequestsAccepted = new Dictionary<string, int>();
	
		if ( user.ContainsKey (ID_KEY) )
			Id = user[ID_KEY] as string;

		// uid is read after id, so it wins when both are present; a non-string value gives null.
		if ( user.ContainsKey (UID_KEY) )
			Id = user[UID_KEY] as string;
		
		// A present key with a non-string value gives null rather than the default name.
		if( user.ContainsKey( FULL_NAME_KEY ) )
		{
			FullName = user [ FULL_NAME_KEY ] as string;
		}
		else
		{
			FullName = DEFAULT_USER_NAME;
		}
		
		if ( user.ContainsKey ( FIRST_NAME_KEY ) )
		{
			FirstName = user[ FIRST_NAME_KEY ] as string;
		}
		else
		{
			FirstName = DEFAULT_USER_NAME;
		}
		
		if( user.ContainsKey( LAST_NAME_KEY ) )
		{			
			LastName = user [ LAST_NAME_KEY ] as string;
		}
		else
		{
			LastName = DEFAULT_USER_NAME;
		}

		// Sources are tried in the order pic, pic_square, picture, and later ones overwrite
		// earlier ones, so picture.data.url takes precedence when present.
		string pictureURL = string.Empty;
		if( user.ContainsKey( PIC_KEY ) )
		{
			pictureURL = user [ PIC_KEY ] as string;
		}

		if( user.ContainsKey( PIC_SQUARE_KEY ) )
		{
			pictureURL = user [ PIC_SQUARE_KEY ] as string;
		}

		if ( user.ContainsKey( PICTURE_KEY ) )
		{
			Hashtable picture = (user [ PICTURE_KEY ]) as Hashtable;			
			if ( picture == null ) // if we don't have a picture hashtable then the picture url is given directly
			{
				pictureURL = user [ PICTURE_KEY ] as string;
			}
			else if ( picture != null )
			{
				//do some GC checking for the data and silhouette keys
				if ( picture.ContainsKey ( DATA_KEY ) )
				{
					picture = picture[DATA_KEY] as Hashtable;
					if ( picture != null )
					{
						if ( picture.ContainsKey(URL_KEY) )
						{
							pictureURL = picture[URL_KEY] as string;
						}
						
						if ( picture.ContainsKey( DEFAULT_IMAGE_KEY ) )
						{
							// The cast throws if the value is not a boxed bool.
							HasDefaultPicture = (bool)picture[DEFAULT_IMAGE_KEY];
						}
					}
				}
			}
			
		}
		
		// An empty result keeps the previous PictureURL (null on a first load). The default image
		// below is written to the field directly, so no update event fires.
		if ( !string.IsNullOrEmpty ( pictureURL ) )
		{
			PictureURL = pictureURL;
		} 
		
		// downloading picture will set this for us
		m_picture = GCFacebookManager.Instance.DefaultUserImage;
		
		if ( user.ContainsKey(BUSINESS_IDS_KEY ) )
		{
			var ids_for_business = user[BUSINESS_IDS_KEY] as Hashtable;
			// These early returns end load_user, which is harmless only because this block comes
			// last.
			if ( ids_for_business == null || !ids_for_business.ContainsKey(DATA_KEY)){ return; }
			var ids_for_business_data = ids_for_business[DATA_KEY] as ArrayList;
			if (	ids_for_business_data == null) { return; }
			
			// Each element is cast to Hashtable, so a non-table element throws, while null
			// elements are skipped below.
			foreach ( Hashtable _id in ids_for_business_data )
			{
				// skip malformatted
				if ( _id == null || !_id.ContainsKey(ID_KEY) || !_id.ContainsKey(APP_KEY) )
					continue;
				
				string _id_id = _id[ID_KEY].ToString();
				// skip obviousness
				if ( Id == _id_id ) {continue;}
				
				Hashtable _id_app = _id[APP_KEY] as Hashtable;
				if ( _id_app == null || !_id_app.ContainsKey(ID_KEY) ){ continue; }
				
				string _id_app_id = _id_app[ID_KEY].ToString();
				// Example: with Id "999", the entry {id:"111", app:{id:"A"}} gives
				// SecondaryIds["A"] = "111". A repeated app id throws from Add and stops the loop.
				SecondaryIds.Add(_id_app_id, _id_id);
			}
		}
	}
	
	/// <summary>
	/// user_data must not be null. A missing tally key reads as null from the indexer and yields a
	/// map holding only a zero total.
	/// </summary>
	public void load_user_data(Hashtable user_data)
	{
		// "GCCloudDataHandler.UserDataTypes.LastPlayedTime" = last_played_stamp
		if ( user_data.ContainsKey( GCCloudDataHandler.UserDataTypes.LastPlayedTime.ToString() ) )
		{
			try
			{
				// The value is a count of seconds, e.g. 86400 gives UNIX_EPOCH plus one day. An
				// unconvertible value falls back to DateTime's default.
				int last_played_stamp = Convert.ToInt32(user_data[ GCCloudDataHandler.UserDataTypes.LastPlayedTime.ToString() ]);
				LastPlayedTime = DateTimeUtilities.UNIX_EPOCH + TimeSpan.FromSeconds(last_played_stamp);
			} 
			catch
			{
				LastPlayedTime = new DateTime();
			}
		}
		else
		{
			LastPlayedTime = new DateTime();
		}
		
		// "GCCloudDataHandler.UserDataTypes.FriendsInvited" = invitees
		FriendsInvited = new List<string>();
		if ( user_data.ContainsKey( GCCloudDataHandler.UserDataTypes.FriendsInvited.ToString() ) )
		{
			var tallyInvitees = user_data[ GCCloudDataHandler.UserDataTypes.FriendsInvited.ToString() ] as ArrayList;
			if (tallyInvitees != null)
			{
				// Each element is cast to string, so a non-string throws. Duplicates are dropped
				// and first-seen order is kept.
				foreach ( string friendInvitee in tallyInvitees )
				{
					if ( !FriendsInvited.Contains(friendInvitee) )
					{
						FriendsInvited.Add(friendInvitee);
					}
				}
			}
		}
		
		TotalAppRequestsAccepted = parse_app_request_total(user_data[GCCloudDataHandler.UserDataTypes.TotalAppRequestsAccepted.ToString()] as Hashtable);
		TotalAppRequestsSent 	 = parse_app_request_total(user_data[GCCloudDataHandler.UserDataTypes.TotalAppRequestsSent.ToString()] as Hashtable);
		RecentAppRequestsAccepted= parse_app_request_total(user_data[GCCloudDataHandler.UserDataTypes.RecentAppRequestsAccepted.ToString()] as Hashtable);
		RecentAppRequestsSent 	 = parse_app_request_total(user_data[GCCloudDataHandler.UserDataTypes.RecentAppRequestsSent.ToString()] as Hashtable);
	}
	
	/// <summary>
	/// Example: {"a":2, "b":"3"} gives {"data":5, "a":2, "b":3}. Unconvertible values count as 0,
	/// and a null table gives {"data":0}.
	/// </summary>
	Dictionary<string,int> parse_app_request_total(Hashtable request_data)
	{
		Dictionary<string, int> map = new Dictionary<string, int>();
		map[ APP_REQUEST_TALLY_KEY ] = 0;
		
		if ( request_data == null )
			return map;
		
		// Keys are cast to string, so a non-string key throws.
		foreach ( string request_key in request_data.Keys )
		{
			int count = 0;
			try
			{
				count = Convert.ToInt32(request_data[request_key]);
			}
			catch
			{
				count = 0;
			}
			map[request_key] = count;
			map[ APP_REQUEST_TALLY_KEY ] += count;
		}
		
		return map;
	}
	
	/// <summary>
	/// Only raises the event; Picture keeps the default image.
	/// </summary>
	public void fail_picture_load(string reason)
	{
		if ( on_picture_load_failed_event != null )
			on_picture_load_failed_event(reason);
	}
	
	public override string ToString ()
	{
		return string.Format ("[GCFacebookFriend: Id={0}, FullName={1}, FirstName={2}, LastName={3}, PictureURL={4}, HasDefaultPicture={5}, Loader={6}, Picture={7}]", Id, FullName, FirstName, LastName, PictureURL, HasDefaultPicture, Loader, Picture);
	}
}
