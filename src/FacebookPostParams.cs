using System;
using System.Text;
using System.Collections;
using UnityEngine;
using Drakkar;

public class FacebookPostParams
{
	public string message = string.Empty;
	public string link = string.Empty;
	public string linkName = string.Empty;
	public string linkToImage = string.Empty;
	public string caption = string.Empty;
	public string description = string.Empty;

	public static FacebookPostParams BuildPost(FacebookPostType type )
	{
		return BuildPost( type, null );
	}
	
	public static FacebookPostParams BuildPost(FacebookPostType type , params object[] param)
	{
		FacebookPostParams objFacebookPostParams = new FacebookPostParams();
		
		// Custom posts skip the text table and keep every field empty.
		if (type == FacebookPostType.Custom) {
			return objFacebookPostParams;
		}

		// link, linkName, linkToImage, caption, description
		objFacebookPostParams.link = DrakkarText.Tables["Facebook"][(int)type]["<link>"];
		objFacebookPostParams.linkName = DrakkarText.Tables["Facebook"][(int)type]["<linkName>"];
		objFacebookPostParams.linkToImage = DrakkarText.Tables["Facebook"][(int)type]["<linkToImage>"];
		objFacebookPostParams.caption = DrakkarText.Tables["Facebook"][(int)type]["<caption>"];
		objFacebookPostParams.description = DrakkarText.Tables["Facebook"][(int)type]["<description>"];

		switch (type) {
			case FacebookPostType.Game:
				break;
			// Score and Level posts need a non-null param array, since SubstituteParams reads its
			// Length.
			case FacebookPostType.Score:
				// {param1} : Level Name | {param2} : Highscore			
				objFacebookPostParams.linkName = SubstituteParams( objFacebookPostParams.linkName ,param );
				objFacebookPostParams.caption = SubstituteParams( objFacebookPostParams.caption ,param);
				break;
			case FacebookPostType.Level:
				objFacebookPostParams.linkName = SubstituteParams( objFacebookPostParams.linkName, param );
				objFacebookPostParams.caption = SubstituteParams( objFacebookPostParams.caption, param);
				break;
			case FacebookPostType.Achievement:
				break;
		}

		UnityEngine.Debug.Log(objFacebookPostParams.ToString());

		return objFacebookPostParams;
	}

	
	public string getJson()
	{
		var paramsHash = new Hashtable();
		paramsHash.Add( "message", message );
		paramsHash.Add( "link", link );
		paramsHash.Add( "linkName", linkName );
		paramsHash.Add( "linkToImage", linkToImage );
		// The image link is written twice, under "linkToImage" and under "picture".
		paramsHash.Add( "picture", linkToImage );
		paramsHash.Add( "caption", caption );
		paramsHash.Add( "description", description );

		return paramsHash.toJson();
	}

	override public string ToString ()
	{
		string strPost = "Facebook Post\n";
		
		// message	string	The message text (and caption if not otherwise specified) for the post.
		strPost +=  "Message: (string)\"" + message + "\"\n";
		
		//link	string	The link attached to this post
		strPost += "link: (string)\"" + link + "\"\n";
		
		// linkName	string	The name of the link the name of the link
		strPost += "linkName: (string)\"" + linkName + "\"\n";
		
		// linkToImage	string The URLof the picture attachment
		strPost += "linkToImage: (string)\"" + linkToImage + "\"\n";
		
		// caption	string	The caption of the link (appears beneath the link name)
		strPost += "caption: (string)\"" + caption + "\"\n";
		
		// description	string	The description of the link
		strPost += "description: (string)" + description + "\n";
		
		
		return strPost;
	}	
	

	/// <summary>
	/// Placeholders are one-based: param[0] replaces "{param1}". For example, with "{param1}:
	/// {param2}" and ("Cave", 500) the result is "Cave: 500". Null elements throw on ToString.
	/// </summary>
	public static string SubstituteParams(string source, object[] param)
	{
		string strGenerico = string.Empty;
		StringBuilder strBuilder = new StringBuilder(source);
		// Past nine parameters, replacing "{param1}" first also corrupts "{param10}".
		for (int i=0; i < param.Length; i++) {
			strGenerico = "{param" + (i+1) + "}";
			strBuilder.Replace(strGenerico, param[i].ToString());
		}
		
		UnityEngine.Debug.Log(strBuilder);
		return strBuilder.ToString();
	}
}
