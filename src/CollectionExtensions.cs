// Imported by PartsManager.cs.
namespace CollectionExtensions { }
