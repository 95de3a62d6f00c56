namespace App.Native {
    /// <summary>
    /// Values are passed to the operating system, so they must not change.
    /// </summary>
    enum WindowCommand : int {
        CLOSE = 61536,
    }
}
namespace App.Input {
    enum ShortcutCommand : int {
        CLOSE = 45,
    }
}
