/*
 * Defines a sample serializable model whose properties cover the kinds of value the serializer is
 * shown handling. These include scalars, Unity vectors and colors, an enum, and lists nested up to
 * three levels. It also has custom element types, a custom container, an attribute-marked
 * property, a private property and a list left null. Test_Create fills most of them with fixed
 * values, so a save and load round trip gives a known result to compare against.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.Serialization;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.ConfigExamples
{
  public class ConfigExampleModel : SerializableObject
  {
    public ConfigExampleModel()
    {
    }

    public int width { get; set; }

    public Vector2 position { get; set; }

    public string text { get; set; }

    public EnumDataTypeExample enumDataTypeExample { get; set; }

    public bool checkCorrectPosition { get; set; }

    public bool checkCorrectColor { get; set; }

    public List<string> listOfString { get; set; }

    public List<int> listOfInt { get; set; }

    public List<List<int>> listOfInt2d { get; set; }

    public List<List<List<int>>> listOfInt3d { get; set; }

    public List<string> stings { get; set; }

    public List<Point> points { get; set; }

    public List<Vector3> vectors { get; set; }

    public List<Color> colors { get; set; }

    public List<Rectangle> rects { get; set; }

    public SipmpleElementExample mySimpleClass { get; set; }

    public List<SipmpleElementExample> listOfMySimpleClass { get; set; }

    public ChlidElementExample chlidElementExample { get; set; }

    public ChlidContainerExample containerOfMyCustomClass { get; set; }

    /// <summary>
    /// The NoSerialization attribute is placed here; Test_Create still assigns 888 to it.
    /// </summary>
    [NoSerialization]
    public int notSerializedItemBecauseOfAtribute { get; set; }

    /// <summary>
    /// Test_Create never assigns this, so it stays null on the sample.
    /// </summary>
    public List<int> arrayWichNotBeInSaveBecauseItIsNull { get; set; }

    /// <summary>
    /// Private, yet Test_Create sets it to 999 from inside the class.
    /// </summary>
    private int notSerializedItemBecauseNotPublic { get; set; }

    /// <summary>
    /// Builds a fully populated sample. The stings, points and rects lists and
    /// arrayWichNotBeInSaveBecauseItIsNull are never assigned and stay null.
    /// </summary>
    public static ConfigExampleModel Test_Create()
    {
      ConfigExampleModel configExampleModel = new ConfigExampleModel();
      configExampleModel.checkCorrectPosition = true;
      configExampleModel.checkCorrectColor = false;
      configExampleModel.enumDataTypeExample = EnumDataTypeExample.second;
      configExampleModel.text = "TEST text";
      configExampleModel.width = 32;
      List<string> stringList = new List<string>();
      stringList.Add("the first string ");
      stringList.Add(" the second string");
      stringList.Add("the third string ");
      // This long entry has leading and trailing spaces, as do the entries above, so whitespace
      // handling in the stored text can be compared.
      stringList.Add(" local string  local string  local string  local string  local string  local string  local string  local string  local string  local string  local string  local string  local string  local string  ");
      configExampleModel.listOfString = stringList;
      configExampleModel.position = new Vector2(1f, 2.5f);
      List<int> intList1 = new List<int>();
      intList1.Add(1);
      intList1.Add(2);
      intList1.Add(3);
      intList1.Add(4);
      intList1.Add(5);
      configExampleModel.listOfInt = intList1;
      // Result is the jagged list [[1,2],[3,4,5]], with inner lists of unequal length.
      List<List<int>> intListList = new List<List<int>>();
      List<int> intList2 = new List<int>();
      intList2.Add(1);
      intList2.Add(2);
      intListList.Add(intList2);
      List<int> intList3 = new List<int>();
      intList3.Add(3);
      intList3.Add(4);
      intList3.Add(5);
      intListList.Add(intList3);
      configExampleModel.listOfInt2d = intListList;
      // Result is [[[1,2],[3,4,5]],[[10,20],[30,40,50]]], two blocks that share the same shape.
      List<List<List<int>>> intListListList = new List<List<List<int>>>();
      List<List<int>> intListList1 = new List<List<int>>();
      List<int> intList4 = new List<int>();
      intList4.Add(1);
      intList4.Add(2);
      intListList1.Add(intList4);
      List<int> intList5 = new List<int>();
      intList5.Add(3);
      intList5.Add(4);
      intList5.Add(5);
      intListList1.Add(intList5);
      intListListList.Add(intListList1);
      List<List<int>> intListList2 = new List<List<int>>();
      List<int> intList6 = new List<int>();
      intList6.Add(10);
      intList6.Add(20);
      intListList2.Add(intList6);
      List<int> intList7 = new List<int>();
      intList7.Add(30);
      intList7.Add(40);
      intList7.Add(50);
      intListList2.Add(intList7);
      intListListList.Add(intListList2);
      configExampleModel.listOfInt3d = intListListList;
      List<Vector3> vector3List = new List<Vector3>();
      vector3List.Add(new Vector3(1f, 2f, 3f));
      vector3List.Add(new Vector3(3f, 4f, 5f));
      vector3List.Add(new Vector3(6f, 7f, 8f));
      configExampleModel.vectors = vector3List;
      List<Color> colorList = new List<Color>();
      colorList.Add(Color.yellow);
      colorList.Add(Color.green);
      colorList.Add(Color.white);
      colorList.Add(Color.blue);
      configExampleModel.colors = colorList;
      SipmpleElementExample sipmpleElementExample = new SipmpleElementExample(new Vector2(1f, 2f), 3, Color.magenta);
      configExampleModel.mySimpleClass = sipmpleElementExample;
      List<SipmpleElementExample> elementExampleList = new List<SipmpleElementExample>();
      elementExampleList.Add(new SipmpleElementExample(new Vector2(1f, 2f), 3, Color.red));
      elementExampleList.Add(new SipmpleElementExample(new Vector2(10f, 20f), 30, Color.blue));
      configExampleModel.listOfMySimpleClass = elementExampleList;
      ChlidElementExample chlidElementExample = new ChlidElementExample(new Vector2(8f, 9f), 25, Color.yellow);
      configExampleModel.chlidElementExample = chlidElementExample;
      // The container is filled through Add, which SerializableContainer provides, rather than
      // through a list assignment.
      ChlidContainerExample childContainerExample = new ChlidContainerExample();
      childContainerExample.Add(new ChlidElementExample(new Vector2(8f, 9f), 25, Color.yellow));
      childContainerExample.Add(new ChlidElementExample(new Vector2(80f, 90f), 250, Color.gray));
      configExampleModel.containerOfMyCustomClass = childContainerExample;
      configExampleModel.notSerializedItemBecauseOfAtribute = 888;
      configExampleModel.notSerializedItemBecauseNotPublic = 999;
      return configExampleModel;
    }
  }
}
