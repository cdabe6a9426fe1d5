/*
 * Immutable set of text and optional links for a Facebook post: the constructor rejects a null or
 * empty name, caption or description with an ArgumentException naming that parameter, while both
 * URIs may be null. ToString puts each field on its own line, and a null URI prints as blank.
 */
using System;
using Facebook;

public class FacebookPostData
{
	public FacebookPostData(string name, string caption, string description, Uri url = null, Uri image_url = null) 
	{
		if (String.IsNullOrEmpty(name))
		{
			throw new ArgumentException("FacebookPostData invalid value", "name");
		}
		if (String.IsNullOrEmpty(caption))
		{
			throw new ArgumentException("FacebookPostData invalid value", "caption");
		}
		if (String.IsNullOrEmpty(description))
		{
			throw new ArgumentException("FacebookPostData invalid value", "description");
		}
        
		PostName = name;
		PostCaption = caption;
		PostDescription = description;
		PostURL = url;
		PostPictureURL = image_url;
	}

    public string PostName { get; private set; }
    public string PostCaption { get; private set; }
    public string PostDescription { get; private set; }
    public Uri PostURL { get; private set; }
    public Uri PostPictureURL { get; private set; }

	public override string ToString()
	{
		return "Name: " + PostName + "\n" +
				"Caption: " + PostCaption + 
				"\nDescription: " + PostDescription + 
				"\nPost Link: " + PostURL + 
				"\nPicture Link: " + PostPictureURL + "\n";
	}
}
