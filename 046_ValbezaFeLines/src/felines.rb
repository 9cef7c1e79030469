# FeLines support code. FeLinesRunner loads this file from the program's folder before any test
# runs; it holds the functions that test scripts (*.rbct) and the runner call.
# $felines is the Valbeza.FeLines.FeLines object; $current_test is the
# Valbeza::TestFramework::CustomerTest of the test that is running.

# Starts the application under test: a new main window, or in fast mode a new worksheet in the
# window kept from the test before.
def NewApp
  $felines.AppHost.NewSpiritApplicationApi
end

def DescribeTest(description)
  $current_test.DescribeTest(description)
end

def DescribeStep(description)
  $current_test.DescribeStep(description)
end

def SetLineNumber(line_number)
  $current_test.SetLineNumber(line_number)
end

# Hands the result to the runner, which records it in the current step.
def assert(condition)
  $current_test.Assert(condition ? true : false)
end

# The settings a script gives as instance variables (@title, @status...) become attributes of
# its test result.
def get_attributes
  instance_variables.each do |name|
    $current_test.AddAttribute(name.to_s.sub('@', ''), instance_variable_get(name).to_s)
  end
end

class Numeric
  def round_to(decimals)
    round(decimals)
  end

  # assert x.approx(3.14159, 3): equal when rounded to that many decimals (2 when not given).
  def approx(expected, decimals = 2)
    round_to(decimals) == expected.round_to(decimals)
  end
end
