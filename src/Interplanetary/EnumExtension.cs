/*
 * Ties BuildingType enum values to string file IDs and categories through attributes placed on the
 * enum's fields, read with reflection. Forward lookups read the first matching attribute on a
 * value's field. Reverse lookups from a file ID scan every enum value in declaration order and
 * compare against GetFileID. Missing attributes log an error and fall back to NONE or an empty ID.
 */
using System;
using System.Reflection;
using UnityEngine;
/*
 * The BuildingType needs to have a file Id associated to properly read different attributes based on string values.
 * This is achieved by making an extension class on the BuildingType, which we then can call when requesting
 * It looks more complicated than it really is. Explaining it here for future reference if something should break.
*/


namespace Interplanetary
{
    /// <summary>
    /// Placed on BuildingType fields to record which BuildingCategory each type belongs to;
    /// GetCategory reads it back.
    /// </summary>
    public class BuildingCategoryAttribute : Attribute
    {
        public BuildingCategoryAttribute(BuildingCategory category)
        {
            this.Category = category;
        }

        public BuildingCategory Category { get; private set; }
    }

    public static class BuildingTypeExtension
    {  
        /// <summary>
        /// The first enum value whose file ID equals the input decides the category; with no match
        /// the result is NONE.
        /// </summary>
        public static BuildingCategory GetCategoryFromFileID(this string buildingfileID)
        {
            BuildingCategory category = BuildingCategory.NONE;
            foreach (BuildingType building in Enum.GetValues(typeof(BuildingType)))
            {
                if (buildingfileID == BuildingTypeExtension.GetFileID(building))
                {
                    category = BuildingTypeExtension.GetCategory(building);
                    break;
                }
            }
            return category;
        }

        /// <summary>
        /// Falls back to MINE_WATER when nothing matches, so an unknown ID cannot be told apart
        /// from a real MINE_WATER result.
        /// </summary>
        public static BuildingType GetTypeFromFileID(this string buildingfileID)
        {
            BuildingType buildingType = BuildingType.MINE_WATER;
            foreach (BuildingType building in Enum.GetValues(typeof(BuildingType)))
            {
                if (buildingfileID == BuildingTypeExtension.GetFileID(building))
                {
                    buildingType = building;
                    break;
                }
            }
            return buildingType;
        }

        /// <summary>
        /// Uses the first BuildingCategoryAttribute on the value's field; with none it logs an
        /// error and returns NONE.
        /// </summary>
        public static BuildingCategory GetCategory(this BuildingType type)
        {
            BuildingCategory category = BuildingCategory.NONE;

            object[] attributes = BuildingTypeExtension.GetCustomAttribute(type, typeof(BuildingCategoryAttribute));
            if (attributes.Length > 0)
            {
                category = (attributes[0] as BuildingCategoryAttribute).Category;
            }
            else
            {
                Debug.LogError("Tried to get the category of a building type with no category assigned. Probably forgot to define a category for a bulding type.");
            }
            return category;
        }

        /// <summary>
        /// Method that returns to configured File ID of a given BuildingType
        /// Example:
        /// (input) MINE_WATER
        /// (output) mine_water
        /// </summary>
        public static string GetFileID(this BuildingType type)
        {
            string id = string.Empty;

            object[] attributes = BuildingTypeExtension.GetCustomAttribute(type, typeof(EnumFileIdAttribute));
            if (attributes.Length > 0)
            {
                id = (attributes[0] as EnumFileIdAttribute).FileId;
            }
            else
            {
                Debug.LogError("Tried to get the file ID of a building type with no file ID assigned. Probably forgot to define an ID for a bulding type.");
            }
            return id;
        }


        /// <summary>
        /// Returns the file ID of _type2, read the same way as GetFileID.
        /// </summary>
        public static string GetProtoBuildingFileID(this BuildingType type, BuildingType _type2)
        {
            string id = string.Empty;

            object[] attributes = BuildingTypeExtension.GetCustomAttribute(_type2, typeof(EnumFileIdAttribute));
            if (attributes.Length > 0)
            {
                id = (attributes[0] as EnumFileIdAttribute).FileId;
            }
            else
            {
                Debug.LogError("Tried to get the file ID of a building type with no file ID assigned. Probably forgot to define an ID for a bulding type.");
            }
            return id;
        }


        /// <summary>
        /// Finds the enum field by its ToString name, skipping inherited attributes. A value with
        /// no declared name, such as a cast integer, gets a numeric name, so GetField returns null
        /// and the next line throws.
        /// </summary>
        private static object[] GetCustomAttribute(BuildingType type, Type attributeType)
        {
            FieldInfo fi = type.GetType().GetField(type.ToString());
            object[] attributes = fi.GetCustomAttributes(attributeType, false);
            return attributes;
        }
    }
}
