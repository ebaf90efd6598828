/*
 * Something that rewrites its texts when the language is toggled: Translate puts the localized
 * strings in, TranslateBack restores the source strings (the keys).
 */
// MainController.cs implements it without importing this namespace.
global using ITranslator = Core.Localization.LinguaFranca.Runtime.ITranslator;

namespace Core.Localization.LinguaFranca.Runtime
{
    public interface ITranslator
    {
        void Translate();

        void TranslateBack();
    }
}
