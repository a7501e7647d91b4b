/*
 * Names three workflow codes, 1 to 3, and leaves the default 0 unnamed.
 */
namespace jce
{

public enum WORKFLOW_TYPE_VAL
{
    WORKFLOW_TYPE_BEGIN = 1,
    WORKFLOW_TYPE_FAIL = 2,
    WORKFLOW_TYPE_END = 3,
};

}
