/*
 * These shapes match the JSON for Sina users; fields missing from the data keep their defaults.
 */
using UnityEngine;

public class SinaUsers
{
    public SinaUser[] users;
    public int total_number;
}

public class SinaUser
{
    public long id = -1;
    public string name = string.Empty;
    public string profile_image_url;
}
