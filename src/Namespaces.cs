// Namespaces that files still name in a using directive; no type of theirs is used.
namespace Perceel.Model { }
namespace Perceel.Classes { }
namespace Perceel.Controls { }
namespace Perceel.Controls.NumericUpDown { }
namespace Perceel.Maps { }
