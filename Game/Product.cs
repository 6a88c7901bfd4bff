/*
 * Holds one shelf product's name, images, panel type, store and launch data, and install state;
 * the constructor only sets strapImageName to empty.
 */
using System;
using UnityEngine;

[Serializable]
public class Product
{
	public string name;
	public Texture2D iconImage;
	public Texture2D coverImage;
	public string panelType;
	public string url;
	public int appleID;
	public string urlScheme;
	public int swerveStagingDefaultGameID;
	public string swerveStagingDefaultAPIKey;
	public int swerveProductionGameID;
	public string swerveProductionAPIKey;
	public string strapImageName;
	public bool isInstalledOnDevice;

	public Product(  ) 
	{
		strapImageName = string.Empty;
	}
}
