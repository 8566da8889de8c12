/*
 * Loads the perk data held in data on Awake or when Init is called, and saves it when the
 * component is disabled or the application loses focus, skipping each step when perks is null.
 */
using UnityEngine;

public class PersonInfoComponent : MonoBehaviour
{
	public PersonInfo data;

	public string Name { get { return data.Name; } }
	public string GamePrefab { get { return data.GamePrefabPath; } }

	void Awake()
	{
        if (data.perks != null)
        {
            data.perks.Load();
        }
    }

	public void Init()
	{
        if (data.perks != null)
        {
            data.perks.Load();
        }
    }

    void OnDisable()
    {
        if (data.perks != null)
        {
            data.perks.Save();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus && data.perks != null)
        {
            data.perks.Save();
        }
    }
}
