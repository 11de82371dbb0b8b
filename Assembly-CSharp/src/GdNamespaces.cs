// Namespaces that FloatingTextManager imports; they hold no types.
namespace gd.network.metadata { }
namespace gd.network.strconv { }
namespace gd.unity { }
