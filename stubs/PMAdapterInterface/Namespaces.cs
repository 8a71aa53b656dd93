// Stand-in for the portfolio engine's interface library: namespaces the program imports without naming anything in them.
namespace PMAdapterInterface.common { static class Anchor { } }
namespace PMAdapterInterface.data { static class Anchor { } }
namespace PMAdapterInterface.launch { static class Anchor { } }
namespace PMAdapterInterface.log.UI { static class Anchor { } }
namespace PMAdapterInterface.locale { static class Anchor { } }
namespace PMAdapterInterface.Label { static class Anchor { } }
namespace PMAdapterInterface.portfolio.types.strategy.statistics { static class Anchor { } }
