// Namespaces of the larger program that the pages name in `using` lines but use nothing from.
namespace BusinessLogicLayer { }
namespace SecurityClass { }
namespace ServicesWEB { }
namespace PelleRia { }
