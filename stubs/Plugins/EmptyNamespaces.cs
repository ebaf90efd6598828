// Stand-in for outside asset namespaces that app files import without using anything from them:
// ControlFreak2 (a touch-controls asset; ReadToMe.cs) and Doozy.Toolkit.Audio (a UI/audio toolkit asset;
// PaintByPlayColorAudioIC.cs, PaintByLoadDocumentFromPayloadIC.cs). Declared empty so those imports resolve.
namespace ControlFreak2
{
}

namespace Doozy.Toolkit.Audio
{
}
