// Scene commands named by files that do not import the Synapse namespace
// (SceneMapper, BasicSubpageManagerMVC, TeacherLandingPage).
global using LoadSceneSC = CYDAVIK.Core.Synapse.V1.LoadSceneSC;
global using ChangeShellPanelSC = CYDAVIK.Core.Synapse.V1.ChangeShellPanelSC;
