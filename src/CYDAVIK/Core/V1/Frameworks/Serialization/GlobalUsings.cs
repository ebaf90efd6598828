// The document folder type is named by files that import only the MonoMVC namespace
// (AndroidPathTest, RecorderController, the drawing scene controllers ...).
global using DocumentFolderType = CYDAVIK.Core.V1.Frameworks.Serialization.DocumentFolderType;
