/*
 * A three-way setting: no matter (NONE), only when true, only when false.
 */
public enum NONE_TRUE_FALSE { NONE, TRUE, FALSE }
