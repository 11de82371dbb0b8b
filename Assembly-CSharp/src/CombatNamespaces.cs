// Namespaces that the skill state files import; they hold no types.
namespace Protocol { }
namespace ff14.cross { }
