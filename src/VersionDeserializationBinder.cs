using System;
using System.Runtime.Serialization;
using UnityEngine;
using System.Reflection;
using System.IO;

public sealed class VersionDeserializationBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
        {
            Type typeToDeserialize = null;

			
			// The saved assembly name is replaced with this running assembly, so types stored by
			// another build still resolve here; Type.GetType returns null if the type no longer
			// exists.
			assemblyName = Assembly.GetExecutingAssembly().FullName;
			
			// Get the type using the typeName and assemblyName
            typeToDeserialize = Type.GetType(String.Format("{0}, {1}",
                typeName, assemblyName));
			
            return typeToDeserialize;
        }

        // With no assembly or type name, null is returned and no type is chosen here.
        return null;
    }
	
	public static bool Save()
	{
		// Any failure returns false and leaves the exception text in lastSaveError; only a
		// completed write clears it.
		try
		{
	        // The data is written to a temporary file first, so an existing save stays intact
	        // until the new one has been written completely
	        string tempSavePath = GameManager.getSaveFileTemp();
	
	        // Here is an instance of what I'm trying to save to protobuf
	        protosave.SaveData saveData = new protosave.SaveData();
			saveData.currentLevel = GameManager.levelToLoad;
			saveData.name = Character.GetInstance().name;
			saveData.experience = Character.GetInstance().experience;
			saveData.level = Character.GetInstance().level;
			saveData.skillPoints = Character.GetInstance().skillPoints;
			saveData.fastDeactivateTraps = Character.GetInstance().fastDeactivateTraps;
			saveData.maxHealth = Character.GetInstance().maxHealth;
			saveData.health = Character.GetInstance().health;
			saveData.strength = Character.GetInstance().strength;
			saveData.dexterity = Character.GetInstance().dexterity;
			saveData.resistance = Character.GetInstance().resistance;
			saveData.curseResistance = Character.GetInstance().curseResistance;
			saveData.color = Character.GetInstance().getColor();
			
			
			// Now in order to serialize the object & save it to file, 
			// we need an instance of our precompiled serializer.
			MySerializer serializer = new MySerializer();
	
			
			// We use the .Create function on the File object to create a save file
			// and then use it as our target to serialize data to.
			using (FileStream fs = File.Create(tempSavePath))
			{
				// Use it as the father stream for protoBuf-net
				serializer.Serialize(fs, saveData);
			}
			
	        // Check to see whether there is already a file there
	        // If there is, then delete it and put the new file in its place
	        if (File.Exists(GameManager.getSaveFilePath()))
	        {
	            File.Delete(GameManager.getSaveFilePath());
	        }
			File.Move(tempSavePath, GameManager.getSaveFilePath());
			
			// Saving succeeded, clear the last error
			GameManager.lastSaveError = null;
			
			return true;
		}
		catch(UnauthorizedAccessException e1)
		{
			GameManager.lastSaveError = e1.ToString();
			return false;
		}
		catch(Exception e2)
		{
			GameManager.lastSaveError = e2.ToString();
			return false;
		}
	}
}
