// Imported by PartsManager.cs and PlayerInfo.cs.
namespace VELRALIX.Common { }

// Imported by PartsManager.cs.
namespace VELRALIX.Common.CMS { }
