/*
 * Kinds of car part used by customizable parts and garage camera views.
 */
namespace CyneVik {

    public enum CarCustomizationPartTypes { Front, Hood, Rear, Side, Spoiler, Body };
}
