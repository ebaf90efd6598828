using System;
using System.Collections.Generic;
using System.Reflection;

public static class LFExtension
{
    public static FieldInfo[] GetFieldInfosIncludingBaseClasses(this Type type, BindingFlags bindingFlags)
    {
        FieldInfo[] fieldInfos = type.GetFields(bindingFlags);

        // If this class doesn't have a base, don't waste any time
        if ( type.BaseType == typeof(object) ) 
        { 
            return fieldInfos;
        }
        else // Otherwise, collect all types up to the furthest base class
        {
            var fis = new List<FieldInfo>(fieldInfos);
            while (type.BaseType != typeof(object))
            {
                type = type.BaseType;
                fieldInfos = type.GetFields(bindingFlags);
     
                //Look for fields we do not already have in the list and add them
                for(int i = 0; i < fieldInfos.Length; i++)
                {
                    bool found = false;
     
                    for (int j = 0; j < fis.Count; j++)
                    {
                           if(fis[j].DeclaringType == fieldInfos[i].DeclaringType &&
                         fis[j].Name           == fieldInfos[i].Name          )
                        {
                            found = true;
                            break;
                        }
                    }
                    
                    if(!found)
                    {
                        fis.Add(fieldInfos[i]);
                    }
                }
            }
    
            return fis.ToArray();
        }
    }
}
